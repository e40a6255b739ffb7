/*
 * Generates source text in C# or Visual Basic for a CustomException class with one static method,
 * ThrowCustomException, which throws an ApplicationException carrying the given message, and saves
 * it as CustomException.cs or CustomException.vb. The constructor only stores settings. Create
 * builds the imports, namespace, class and method into a fresh StringBuilder and hands it to
 * WriteGeneratedCode. That method writes the text under the DataAccessLayer folder of the
 * configured generation path. File errors are shown in a message box and logged rather than thrown
 * to the caller.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using JustGenerate.Constants;
using JustGenerate.Data;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    public class ExceptionClassGenerator
    {

        #region private instance variables

        private string _objectName;
        private Field[] _fields;
        private string[] _dependentObjects;
        private Enums.DotNetVersion _version;
        /// <summary>
        /// Rebuilt from scratch on each Create call, so repeated calls do not pile up output.
        /// </summary>
        private StringBuilder generatedCode;
        private string _nameSpaceName;
        private Enums.DBVersion _dBVersion;
        private string parameterClass;
        private Enums.Language _languageType;

        #endregion private instance variables

        #region Constructor

        public ExceptionClassGenerator(Enums.DBVersion dBVersion, string objectName, string nameSpaceName, Field[] fields, string[] dependentObjects, Enums.DotNetVersion version, Enums.Language languageType)
        {
            _objectName = objectName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            // Only SQL Server sets parameterClass; with DB2 it stays null.
            if (_dBVersion == Enums.DBVersion.SQLSERVER)
            {
                parameterClass = "SqlParameter";
            }
            _languageType = languageType;
        }

        #endregion Constructor

        #region public methods

        /// <summary>
        /// Calls the different private methods of this class and creates the actual code
        /// </summary>
        public void Create()
        {
            generatedCode = new StringBuilder();

            //Add the import statements (C#)/ Imports (V.B)
            string usingImportLanguage = _languageType == Enums.Language.CSharp ? "using" : "Imports";
            // C# using lines end in a semicolon and Visual Basic Imports lines have none; the same
            // ternary repeats for each import.
            generatedCode.AppendLine(usingImportLanguage + " System" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(usingImportLanguage + " System.Text" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            // System.Data.SqlClient is imported only when the target database is SQL Server.
            if (_dBVersion == Enums.DBVersion.SQLSERVER)
            {
                generatedCode.AppendLine(usingImportLanguage + " System.Data.SqlClient" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            }
            generatedCode.AppendLine(usingImportLanguage + " System.Data" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine();

            //Add the namespace definition(c#)  or Namespace(.V.b)
            if (_languageType == Enums.Language.CSharp)
            {
                // The generated namespace adds .DataAccess to the given name, so "Shop" becomes
                // "Shop.DataAccess".
                generatedCode.AppendFormat("namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("{");

                //Add the class declaration(c#) or Class(.V.b)
                generatedCode.AppendLine("\tpublic class CustomException");
                generatedCode.AppendLine("\t{");

                generatedCode.AppendFormat("\t\tpublic static void ThrowCustomException(string myMessage)", parameterClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t{");
                //end method declaration creation

                generatedCode.AppendLine("\t\t\tthrow new ApplicationException(myMessage);");

            }
            // This is a separate if rather than an else: each defined Language value opens exactly
            // one of the two blocks.
            if (_languageType == Enums.Language.VisualBasic)
            {
                generatedCode.AppendFormat("Namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();

                //Add the class declaration(c#) or Class(.V.b)
                generatedCode.AppendLine("\tPublic Class CustomException");

                generatedCode.AppendFormat("\t\tPublic Shared Sub ThrowCustomException(ByVal myMessage As String)", parameterClass);
                generatedCode.AppendLine();
                //end method declaration creation

                generatedCode.AppendLine("\t\t\tthrow new ApplicationException(myMessage)");

            }
            // The closing step uses else, so any value other than CSharp gets the Visual Basic End
            // lines; the braces here close the three opened in the C# block above.
            if (_languageType == Enums.Language.CSharp)
            {
                //End method/class defn
                generatedCode.AppendLine("\t\t}");
                generatedCode.AppendLine("\t}");
                generatedCode.AppendLine("}");
            }
            else
            {
                //End method/class defn
                generatedCode.AppendLine("\t\tEnd Sub");
                generatedCode.AppendLine("\tEnd Class");
                generatedCode.AppendLine("End Namespace");
            }

            WriteGeneratedCode(generatedCode);

        }

        #endregion  public methods

        #region private methods

        /// <summary>
        /// Writes the string builder contents into the file
        /// </summary>
        /// <param name="generatedCode"></param>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter writer = null;
            try
            {
                // With a write path of C:\Out, the C# file goes to
                // C:\Out\DataAccessLayer\CustomException.cs. The folder must already exist, and
                // any existing file is overwritten.
                string fullFileName = Path.Combine(Settings.Default.GenerationWritePath, "DataAccessLayer") + "\\" + (_languageType == Enums.Language.CSharp ? "CustomException.cs" : "CustomException.vb");

                writer = new StreamWriter(fullFileName);
                writer.Write(generatedCode.ToString());


            }
            catch (Exception ex)
            {
                // Errors are reported and logged but not rethrown, so Create returns normally even
                // when nothing was written.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // writer stays null if opening the file threw, so flushing and closing happen only
                // for a file that was opened.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        #endregion private methods
    }
}
