#!/bin/bash
# The README's build-and-test command: builds every program, stand-in and the tests, starts the
# stand-ins (stubs/start.sh), and runs the tests under Mono with an X display; its last line is
# "N passed, N failed".
set -uo pipefail
ROOT=$(cd "$(dirname "$0")/.." && pwd)
cd "$ROOT"
dotnet build Programs.slnx -v q -nologo || { echo "0 passed, 1 failed"; exit 1; }
bash stubs/start.sh || { echo "0 passed, 1 failed"; exit 1; }
X=()
[ -n "${DISPLAY:-}" ] || X=(xvfb-run -a -s "-screen 0 1280x800x24")
export MONO_IOMAP=all
RUNNER=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
(cd tests/JustGenerate.Tests/bin/Debug/net48 && "${X[@]}" mono "$RUNNER" JustGenerate.Tests.dll -parallel none) 2>&1 | tee /tmp/justgenerate-tests.log
SUMMARY=$(grep -E "Total: [0-9]+" /tmp/justgenerate-tests.log | tail -1)
TOTAL=$(echo "$SUMMARY" | sed -E 's/.*Total: ([0-9]+).*/\1/')
FAILED=$(echo "$SUMMARY" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
ERRORS=$(echo "$SUMMARY" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
SKIPPED=$(echo "$SUMMARY" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$SUMMARY" ] || { TOTAL=0; FAILED=1; ERRORS=0; SKIPPED=0; }
echo "$((TOTAL - FAILED - SKIPPED)) passed, $((FAILED + ERRORS)) failed"
[ "$FAILED" = 0 ] && [ "$ERRORS" = 0 ] && [ "$TOTAL" -gt 0 ]
