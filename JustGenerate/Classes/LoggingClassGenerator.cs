/*
 * Builds the source text of a small Logger class in either C# or Visual Basic, chosen at
 * construction, and saves it as Logger.cs or Logger.vb in a DataAccessLayer folder under the
 * configured generation path. Create puts the text together in a StringBuilder in a fixed order:
 * import lines, a namespace made from the supplied name plus ".DataAccess", a static LogException
 * method and the closing lines. It then passes the text to WriteGeneratedCode. The constructor
 * must run before Create. A failed write is shown to the user and handed to ExceptionLogger rather
 * than thrown.
 */
using System;
using System.Text;
using JustGenerate.Data;
using System.Windows.Forms;
using System.IO;
using static JustGenerate.Constants.Enums;

namespace JustGenerate.Classes
{
    public class LoggingClassGenerator
    {
        string _objectName;
        Field[] _fields;
        string[] _dependentObjects;
        DotNetVersion _version;
        StringBuilder generatedCode;
        string _nameSpaceName;
        DBVersion _dBVersion;
        string parameterClass;
        Language _languageType;

        /// <summary>
        /// Of these values, Create reads only the namespace name and the language type.
        /// </summary>
        public LoggingClassGenerator(DBVersion dBVersion, string objectName, string nameSpaceName, Field[] fields, string[] dependentObjects, DotNetVersion version, Language languageType)
        {
            _objectName = objectName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            _languageType = languageType;
        }

        public void Create()
        {
            generatedCode = new StringBuilder();
            // The keyword and its ending follow the language, so C# gets "using System;" and
            // Visual Basic gets "Imports System".
            string importOrUsing = _languageType == Language.CSharp ? "using" : "Imports";
            generatedCode.AppendLine(importOrUsing + " System" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Text" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Data" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Diagnostics" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine();
            // The opening and closing parts are emitted in separate blocks. The closing block uses
            // else, so any language other than CSharp gets the Visual Basic closing lines.
            if (_languageType == Language.CSharp)
            {
                // For example, a namespace name of "Shop" gives "namespace Shop.DataAccess", and
                // the next AppendLine ends that line.
                generatedCode.AppendFormat("namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine(@"{");
                generatedCode.AppendLine(@"	public class Logger");
                generatedCode.AppendLine(@"	{");
                generatedCode.AppendFormat(@"		public static void LogException(Exception ex)", parameterClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine(@"		{");
                // Doubled quotes in the verbatim string become single quotes in the output. The
                // generated method writes the exception message to the Application log as an Error
                // entry.
                generatedCode.AppendLine(@"			EventLog.WriteEntry(""Application"", ex.Message, EventLogEntryType.Error);");
            }

            if (_languageType == Language.VisualBasic)
            {
                // Visual Basic needs no braces, because the End lines emitted below close each
                // block.
                generatedCode.AppendFormat("Namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine(@"	Public Class Logger");
                generatedCode.AppendFormat(@"		Public Shared Sub LogException(ByVal ex As Exception)", parameterClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine(@"			EventLog.WriteEntry(""Application"", ex.Message, EventLogEntryType.Error)");
            }

            // Each closing line here matches one opened above: first the method, then the class,
            // then the namespace.
            if (_languageType == Language.CSharp)
            {
                generatedCode.AppendLine(@"		}"); //End Method
                generatedCode.AppendLine(@"	}"); //End Object
                generatedCode.AppendLine(@"}"); //End Namespace
            }
            else
            {
                generatedCode.AppendLine(@"		End Sub"); //End Method
                generatedCode.AppendLine(@"	End Class");
                generatedCode.AppendLine(@"End Namespace");
            }
            WriteGeneratedCode(generatedCode);
        }

        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter myStreamWriter = null;
            try
            {
                // With a write path of C:\Out, the C# file becomes
                // C:\Out\DataAccessLayer\Logger.cs, and an existing file there is overwritten. If
                // the folder does not exist, the exception is caught below.
                string fileName = Path.Combine(Properties.Settings.Default.GenerationWritePath, "DataAccessLayer") + "\\" + (_languageType == Language.CSharp ? "Logger.cs" : "Logger.vb");
                myStreamWriter = new StreamWriter(fileName);
                myStreamWriter.Write(generatedCode.ToString());
            }
            catch (Exception ex)
            {
                // The error is reported here and not rethrown, so Create returns normally even
                // when nothing was written.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The writer stays null if its constructor failed. Flush and Close then run only
                // on an opened file and release it.
                if (myStreamWriter != null)
                {
                    myStreamWriter.Flush();
                    myStreamWriter.Close();
                }
            }


        }


    }
}
