// Stand-in for IBM.Data.DB2's DB2DataSourceEnumerator: lists the databases catalogued in the stand-in's directory file.
using System;
using System.Data;
using System.Net;

namespace IBM.Data.DB2
{
    public class DB2DataSourceEnumerator
    {
        public const string DATASOURCE_DBALIAS = "DatabaseAlias";
        public const string DATASOURCE_DBNAME = "DatabaseName";
        public const string DATASOURCE_DBLOCATION = "Location";
        public const string DATASOURCE_SERVERNAME = "ServerName";
        public const string DATASOURCE_SERVICE = "Service";

        public static readonly DB2DataSourceEnumerator Instance = new DB2DataSourceEnumerator();

        private DB2DataSourceEnumerator() { }

        /// <summary>Every catalogued database, or only those on this machine.</summary>
        public DataTable GetDataSources(bool localOnly)
        {
            return List(null, null, localOnly);
        }

        /// <summary>The databases catalogued at a server, given as a host name, host:port or a connection string naming Server=.</summary>
        public DataTable GetDataSources(string server, string port, string userId, string password)
        {
            string host = server.Split(':')[0];
            if (server.Contains("="))
            {
                DB2Keys keys = new DB2Keys(server);
                host = keys.Host ?? "";
                port = port ?? keys.Port.ToString();
            }
            return List(host, port, false);
        }

        private static DataTable List(string host, string port, bool localOnly)
        {
            DataTable table = new DataTable("DataSources");
            foreach (string column in new[] { DATASOURCE_DBALIAS, DATASOURCE_DBNAME, DATASOURCE_DBLOCATION, DATASOURCE_SERVERNAME, DATASOURCE_SERVICE })
                table.Columns.Add(column);
            foreach (string[] db in DB2Directory.Entries("database"))
            {
                bool local = IsLocal(db[3]);
                if ((localOnly && !local) || (host != null && !string.Equals(host, db[3], StringComparison.OrdinalIgnoreCase)) ||
                    (port != null && port != db[4]))
                    continue;
                table.Rows.Add(db[1], db[2], local ? "LOCAL" : "REMOTE", db[3], db[4]);
            }
            return table;
        }

        private static bool IsLocal(string host)
        {
            IPAddress address;
            return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(host, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase) ||
                   (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
        }
    }
}
