/*
 * Appends exception reports to a text file in the current user's personal folder, but only when
 * the "ErrorLogEnabled" app setting allows it. LogException makes sure the file exists, opens it
 * for appending, writes a block framed by star lines with the local time and the exception's full
 * text, then flushes and closes the stream. If that write fails, it tries to write the secondary
 * exception's text into the same stream and ignores any further error. CreateLog only makes sure
 * the file exists, and DeleteLog has an empty body.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Configuration;
using System.Windows.Forms;


namespace JustGenerate.Classes
{
    public static class ExceptionLogger
    {
        /// <summary>
        /// Only a bare file name; each method joins it to the Personal folder path, so every user
        /// gets a separate log.
        /// </summary>
        static string fileName = "JustGenerate_ErrorLog.txt";
        public static void CreateLog()
        {
            //under personal folder
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName);
            if (!File.Exists(file))
                File.Create(file).Close();
        }

        public static void DeleteLog()
        {
        }

        public static void LogException(Exception ex)
        {
            // Logging runs only when the key exists and its lowercased value is exactly "true", so
            // "True" enables it while "yes", an empty value or a missing key leaves it off.
            if ( ConfigurationManager.AppSettings["ErrorLogEnabled"] == null   ||   ConfigurationManager.AppSettings["ErrorLogEnabled"].ToString().ToLower() != "true")
            {
                //if we not enabled, then we do not write any exceptions into the log
                return;
            }
            FileStream logFileStream = null;
            
            try
            {
                
                //under personal folder
                string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.
                    Personal), fileName);

                if (!File.Exists(file))
                    File.Create(file).Close();
                
                // Append mode starts writing at the end of the file, so earlier entries are kept.
                logFileStream = new FileStream(file, FileMode.Append, FileAccess.Write);

                var bytes = Encoding.UTF8.GetBytes("\r\n********************************************\r\nAt " + 
                                                              DateTime.Now.ToString() +
                                                              "\r\n" +
                                                              ex.ToString() +
                                                              "\r\n" +
                                                              "********************************************\r\n");
                logFileStream.Write(bytes, 0, bytes.Length);
                
            }
            catch (Exception ee)
            {
                // This inner try discards any failure, so writing the secondary error never throws
                // out of the catch block.
                try
                {
                    if (logFileStream != null)
                    {
                        var errorBytes = Encoding.UTF8.GetBytes(ee.ToString());
                        logFileStream.Write(errorBytes, 0, errorBytes.Length);
                    }
                }
                catch
                {
                    //do nothing
                }
            }
            finally
            {
                // The finally block runs after success or failure, so an opened stream is always
                // flushed and closed.
                if (logFileStream!=null)
                {
                        logFileStream.Flush();
                        logFileStream.Close();
                        logFileStream.Dispose();
                        logFileStream = null;         
                }
            }

        }
        
    }
}
