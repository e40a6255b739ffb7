// Stand-in for the bind behind DB2ConnPool.BindPkg and the packages statements run through: records the packages of a bind list in the database's catalog (sysibm.syspackages) and checks for the CLI list's.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.IO;

namespace IBM.Data.DB2
{
    internal static class DB2Bind
    {
        /// <summary>
        /// Without a host, dbName is an alias of the directory file, whose entry gives host, port and the user to bind as.
        /// Each bind file of the list has its package (collection NULLID, the file's name) recorded.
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
            string[] bnds = BindFiles(bndFile);
            using (DB2Connection conn = new DB2Connection(cs.ConnectionString))
            {
                conn.NeedsPackages = false;
                conn.Open();
                foreach (string bnd in bnds)
                {
                    string package = Package(bnd);
                    Run(conn, "DELETE FROM sysibm.syspackages WHERE pkgschema = ? AND pkgname = ?", "NULLID", package);
                    Run(conn, "INSERT INTO sysibm.syspackages (pkgschema, pkgname, bindfile) VALUES (?, ?, ?)", "NULLID", package, bnd);
                    Console.WriteLine("Package \"NULLID." + package + "\" bound from " + bnd + ".");
                }
            }
            Console.WriteLine("Bind of " + bndFile + " to " + dbName.ToUpperInvariant() + " completed: " + bnds.Length + " packages.");
        }

        /// <summary>
        /// Before a connection's first statement: every package that binding the provider's CLI list (db2cli.lst in its
        /// home) records must be in the catalog, else the statement fails as DB2 fails it. A catalog without the
        /// package table has none.
        /// </summary>
        internal static void CheckPackages(DB2Connection conn)
        {
            if (conn.PackagesFound || !conn.NeedsPackages)
                return;
            List<string> bound = new List<string>();
            using (OdbcCommand cmd = conn.Odbc.CreateCommand())
            {
                cmd.CommandText = "SELECT pkgname FROM sysibm.syspackages WHERE pkgschema = ?";
                cmd.Parameters.AddWithValue("schema", "NULLID");
                try
                {
                    using (OdbcDataReader r = cmd.ExecuteReader())
                        while (r.Read())
                            bound.Add(r.GetString(0));
                }
                catch (OdbcException e)
                {
                    if (e.Errors.Count == 0 || e.Errors[0].SQLState != "42P01")
                        throw DB2Exception.FromStatement(e);
                }
            }
            foreach (string bnd in BindFiles(Path.Combine(DB2ConnPool.GetHome(), "db2cli.lst")))
                if (!bound.Contains(Package(bnd)))
                    throw new DB2Exception("51002", -805, "SQL0805N  Package \"NULLID." + Package(bnd) + "\" was not found.");
            conn.PackagesFound = true;
        }

        /// <summary>The bind files of a list ("@" optional, found as given or in the provider's home), separated by "+" or line breaks.</summary>
        private static string[] BindFiles(string bndFile)
        {
            string list = bndFile.TrimStart('@');
            if (!File.Exists(list))
                list = Path.Combine(DB2ConnPool.GetHome(), list);
            return File.ReadAllText(list).Split(new[] { '+', '\r', '\n', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Package(string bnd)
        {
            return Path.GetFileNameWithoutExtension(bnd).ToUpperInvariant();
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
