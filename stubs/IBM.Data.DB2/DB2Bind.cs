// Stand-in for the bind behind DB2ConnPool.BindPkg: records the packages of a bind list in the database's catalog (sysibm.syspackages).
using System;
using System.Data.Common;
using System.IO;

namespace IBM.Data.DB2
{
    internal static class DB2Bind
    {
        /// <summary>
        /// Without a host, dbName is an alias of the directory file, whose entry gives host, port and the user to bind as.
        /// The list ("@" optional) is found as given or in the provider's home; it names bind files separated by "+" or
        /// line breaks, and each one's package (collection NULLID, the file's name) is recorded.
        /// </summary>
        internal static void Bind(string dbName, string bndFile, string host, string port, string uid, string pwd)
        {
            string database = dbName;
            if (host == null)
            {
                string[] entry = null;
                foreach (string[] db in DB2Directory.Entries("database"))
                    if (string.Equals(db[1], dbName, StringComparison.OrdinalIgnoreCase))
                        entry = db;
                if (entry == null)
                    throw new DB2Exception("08001", -1013, "SQL1013N  The database alias name or database name \"" +
                        dbName.ToUpperInvariant() + "\" could not be found.");
                database = entry[2];
                host = entry[3];
                port = entry[4];
                uid = entry.Length > 5 ? entry[5] : null;
                pwd = entry.Length > 6 ? entry[6] : null;
            }
            DbConnectionStringBuilder cs = new DbConnectionStringBuilder();
            cs["Database"] = database;
            cs["Server"] = host + ":" + port;
            cs["UID"] = uid;
            cs["PWD"] = pwd;
            string list = bndFile.TrimStart('@');
            if (!File.Exists(list))
                list = Path.Combine(DB2ConnPool.GetHome(), list);
            string[] bnds = File.ReadAllText(list).Split(new[] { '+', '\r', '\n', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            using (DB2Connection conn = new DB2Connection(cs.ConnectionString))
            {
                conn.Open();
                foreach (string bnd in bnds)
                {
                    string package = Path.GetFileNameWithoutExtension(bnd).ToUpperInvariant();
                    Run(conn, "DELETE FROM sysibm.syspackages WHERE pkgschema = ? AND pkgname = ?", "NULLID", package);
                    Run(conn, "INSERT INTO sysibm.syspackages (pkgschema, pkgname, bindfile) VALUES (?, ?, ?)", "NULLID", package, bnd);
                    Console.WriteLine("Package \"NULLID." + package + "\" bound from " + bnd + ".");
                }
            }
            Console.WriteLine("Bind of " + bndFile + " to " + dbName.ToUpperInvariant() + " completed: " + bnds.Length + " packages.");
        }

        private static void Run(DB2Connection conn, string sql, params object[] values)
        {
            DB2Command cmd = new DB2Command(sql, conn);
            foreach (object value in values)
                cmd.Parameters.Add(new DB2Parameter("p" + cmd.Parameters.Count, value));
            cmd.ExecuteNonQuery();
        }
    }
}
