using System;

namespace TestConn
{
	/// <summary>
	/// Maps the server type string reported by the provider to a copy of one of a fixed set of
	/// shared instances, each carrying the server kind, bind list file and catalog table to query.
	/// </summary>
	internal class ServerInfo
	{
		// define the types of servers that we know
		private static ServerInfo os390		= new ServerInfo("DB2",		 "OS/390",  "ddcsmvs.lst",		"SYSIBM.systables");
		private static ServerInfo as400		= new ServerInfo("AS",		 "AS/400",  "ddcs400.lst",		"QSYS2.SYSTABLES");
		private static ServerInfo vm		= new ServerInfo("SQLDS/VM", "VM",		"ddcsvm.lst",		"SYSTEM.SYSCOLUMNS");
		private static ServerInfo vse		= new ServerInfo("SQLDS/VSE","VSE",		"ddcsvse.lst",		"SYSTEM.SYSCOLUMNS");
		/// <summary>
		/// An empty bind file means there is no bind list for this server kind.
		/// </summary>
		private static ServerInfo ids		= new ServerInfo("IDS",		 "IDS",		"",					"informix.systables");
		private static ServerInfo u2_uv		= new ServerInfo("UNIVERSE", "UNIVERSE","",					"UV_TABLES");
		private static ServerInfo u2_ud		= new ServerInfo("UNIDATA",	 "UNIDATA",	"",					"SQLTables");
		private static ServerInfo luw		= new ServerInfo("",		 "",		"db2cli.lst",		"SYSIBM.SYSTABLES");

		internal string serverTypeReportedByProvider	= null;
		internal string serverType						= null;
		internal string bndFile							= null;
		internal string serverVersion					= null;
		internal string systableName					= null;

		internal ServerInfo(string serverTypeReportedByProviderVal, string serverTypeVal, string bndFileVal, string systableNameVal)
		{
			serverTypeReportedByProvider	= serverTypeReportedByProviderVal;
			serverType						= serverTypeVal;
			bndFile							= bndFileVal;
			serverVersion					= "";
			systableName					= systableNameVal;
		}

		internal static ServerInfo GetServerInfo(string serverTypeReportedByProviderVal, string serverVersionVal)
		{
			ServerInfo serverInfo		= null;

			if (serverTypeReportedByProviderVal == "DB2")
			{
				serverInfo = os390;
			}
			else if (serverTypeReportedByProviderVal == "AS")
			{
				serverInfo = as400;
			}
			else if (serverTypeReportedByProviderVal == "SQLDS/VM")
			{
				serverInfo = vm;
			}
			else if (serverTypeReportedByProviderVal == "SQLDS/VSE")
			{
				serverInfo = vse;
			}
			else if (serverTypeReportedByProviderVal.StartsWith("IDS", StringComparison.Ordinal))
			{
				serverInfo = ids;
			}
			else if (serverTypeReportedByProviderVal == "UNIVERSE")
			{
				serverInfo = u2_uv;
			}
			else if (serverTypeReportedByProviderVal == "UNIDATA")
			{
				serverInfo = u2_ud;
			}
			else
			{
				// Any unmatched type falls back to a copy of the luw entry, with the reported value
				// as its type.
				serverInfo							= (ServerInfo)luw.MemberwiseClone();
				serverInfo.serverTypeReportedByProvider	= serverTypeReportedByProviderVal;
				serverInfo.serverType					= serverTypeReportedByProviderVal;
			}

			// Each caller gets its own copy, so a later lookup does not change the version of an
			// earlier one.
			serverInfo					= (ServerInfo)serverInfo.MemberwiseClone();
			serverInfo.serverVersion	= serverVersionVal;

			return serverInfo;
		}
	}
}
