/*
 * Runs a SQL script file against the database named in the SqlServerConnection setting. It uses
 * SMO, so the whole file is passed as one batch to ExecuteNonQuery. Any failure is logged through
 * ExceptionLogger and replaced with a generic exception telling the user to run the script
 * manually.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace JustGenerate.Classes
{
    public class SqlScriptManager
    {
        public static void RunSqlServerScript(string script)
        {
            StreamReader sr = null;
            try
            {

                // The argument is a file path, not SQL text; the file's contents are read later
                // and passed to ExecuteNonQuery.
                sr = new StreamReader(script);
                ServerConnection conn = new ServerConnection();
                conn.ConnectionString = Properties.Settings.Default.SqlServerConnection;
                // This connection is never opened; it is built only to read the database name from
                // the connection string.
                SqlConnection connection = new SqlConnection(Properties.Settings.Default.SqlServerConnection);
                string DbName = connection.Database;
                connection.Close();
                Server srv = new Server(conn);
                var db = srv.Databases[DbName];
                db.ExecuteNonQuery(sr.ReadToEnd());
            }
            catch (SqlException sqEx)
            {
                ExceptionLogger.LogException(sqEx);
                throw new Exception("Problem running sql script. Please try to run the generated sql script manually");
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                throw new Exception("Problem running sql script. Please try to run the generated sql script manually");

            }
            finally
            {
                // The reader is closed whether or not the script ran.
                if (sr != null)
                    sr.Close();
            }


        }

        


        
    }
}
