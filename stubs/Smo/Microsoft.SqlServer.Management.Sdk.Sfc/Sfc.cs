// Stand-in for the management library's Sfc assembly: callers only load it by name before the Smo assembly, so it holds no types.
