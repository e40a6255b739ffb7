/*
 * Reads a SQL script file, splits it into statements at each '@', and runs each non-empty
 * statement over one DB2 connection built from the configured connection string. A failed drop of
 * a procedure that does not exist yet is logged and skipped. Any other failure is logged and
 * surfaces as a generic Exception telling the user to run the script by hand.
 */
using System;
using System.Linq;
using IBM.Data.DB2;
using System.IO;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    public class DB2ScriptManager
    {
        public static void RunDB2ServerScript(string script)
        {
            StreamReader reader = null;
            try
            {
                reader = new StreamReader(script);

                using (DB2Connection conn = new DB2Connection(Settings.Default.DB2Connection))
                {
                    string dbScript = reader.ReadToEnd();
                    // Line breaks become spaces, so each statement reaches DB2 as a single line;
                    // the '@' split below, not newlines, separates statements.
                    dbScript = dbScript.Replace("\r\n", " ");
                    // For example "DROP PROCEDURE P@CREATE PROCEDURE P ...@" yields three pieces,
                    // and the check below skips the last, empty one.
                    string[] delimitedCommands = dbScript.Split('@');
                    conn.Open();
                    foreach (var command in delimitedCommands)
                    {
                        // The chunk holding the terminator directive is not SQL to run, so it is
                        // left out.
                        if (!command.Contains("--#Set Terminator") && !string.IsNullOrEmpty(command.Trim()))
                        {
                            DB2Command comm = new DB2Command(command, conn);
                            try
                            {
                                comm.ExecuteNonQuery();
                            }
                            catch (DB2Exception db2Ex)
                            {
                                ExceptionLogger.LogException(db2Ex);
                                // Only a DROP PROCEDURE that fails because the procedure is
                                // undefined is swallowed, which lets a drop-then-create script run
                                // on a fresh database; any other error goes to the outer catch.
                                if (!command.Contains("DROP PROCEDURE") || !db2Ex.Message.Contains("is an undefined name"))
                                {
                                    throw db2Ex;
                                }
                            }
                            finally
                            {
                                comm.Dispose();
                            }
                        }
                    }
                }
            }
            catch (DB2Exception ex)
            {
                ExceptionLogger.LogException(ex);
                throw new Exception("Problem running Db2 script. Please try to run the generated sql script manually.");
            }
            catch (Exception ex)
            {
                ExceptionLogger.LogException(ex);
                throw new Exception("Problem running Db2 script. Please try to run the generated sql script manually.");
            }
            finally
            {
                // The reader is opened before the connection, so it is closed here even when
                // connecting or running a statement fails.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

    }
}
