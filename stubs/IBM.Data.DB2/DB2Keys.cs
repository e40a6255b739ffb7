// Stand-in for IBM.Data.DB2: reads a DB2 connection string and opens the PostgreSQL server at its host:port through ODBC.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;

namespace IBM.Data.DB2
{
    internal sealed class DB2Keys
    {
        internal string Database, Server, Host, User, Password;
        internal int Port = 50000;
        /// <summary>Names of required keywords the string lacks, or null when it is complete.</summary>
        internal string Missing;

        internal DB2Keys(string connectionString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            try
            {
                b.ConnectionString = connectionString;
            }
            catch (ArgumentException)
            {
                Missing = "a well-formed connection string";
                return;
            }
            Database = Get(b, "Database");
            Server = Get(b, "Server");
            User = Get(b, "UID", "User ID");
            Password = Get(b, "PWD", "Password");
            List<string> missing = new List<string>();
            if (string.IsNullOrEmpty(Server)) missing.Add("Server");
            if (string.IsNullOrEmpty(Database)) missing.Add("Database");
            if (string.IsNullOrEmpty(User)) missing.Add("UID");
            if (Password == null) missing.Add("PWD");
            if (!string.IsNullOrEmpty(Server))
            {
                // Server=host:port; the port defaults to 50000 as DB2's does.
                string[] parts = Server.Split(':');
                Host = parts[0].Trim();
                if (parts.Length > 2 || (parts.Length == 2 && !int.TryParse(parts[1], out Port)))
                    missing.Add("a port number in Server");
            }
            if (missing.Count > 0)
                Missing = string.Join(", ", missing.ToArray());
        }

        private static string Get(DbConnectionStringBuilder b, params string[] names)
        {
            object value;
            foreach (string name in names)
                if (b.TryGetValue(name, out value))
                    return Convert.ToString(value);
            return null;
        }

        /// <summary>
        /// Opens the PostgreSQL database of that name (folded to lower case, as the stand-in's databases are
        /// created) on Host:Port; errors come back as DB2Exception.
        /// </summary>
        internal OdbcConnection OpenOdbc()
        {
            if (Missing != null)
                throw new DB2Exception("HY009", -99999, "CLI0124E  Invalid argument value. The connection string lacks " + Missing + ".");
            OdbcConnectionStringBuilder odbc = new OdbcConnectionStringBuilder();
            odbc.Driver = "PostgreSQL Unicode";
            odbc["Server"] = Host;
            odbc["Port"] = Port.ToString();
            odbc["Database"] = Database.ToLowerInvariant();
            odbc["Uid"] = User;
            odbc["Pwd"] = Password;
            OdbcConnection conn = new OdbcConnection(odbc.ConnectionString);
            try
            {
                conn.Open();
            }
            catch (OdbcException e)
            {
                conn.Dispose();
                throw DB2Exception.FromConnect(e, this);
            }
            return conn;
        }
    }
}
