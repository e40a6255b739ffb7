/*
 * Builds the source text of a data-access Helper class in C# or VB and saves it to disk. The
 * constructor stores the settings and picks the parameter class and database type enum names from
 * the database version. Create then fills a StringBuilder in a fixed order: imports, the namespace
 * and class header with a static connection-string property, the GetCommandParameter body that
 * both languages share, and the closing lines. It then hands the buffer to WriteGeneratedCode.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using JustGenerate.Data;
using JustGenerate.Constants;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    /// <summary>
    /// Writes a Helper class in C# or VB with a static connection string and a GetCommandParameter
    /// factory for SqlParameter or DB2Parameter.
    /// </summary>
    public class HelperClassGenerator
    {
        String _objectName;
        Field[] _fields;
        String[] _dependentObjects;
        Enums.DotNetVersion _version;
        /// <summary>
        /// Rebuilt at the start of every Create call, so calling Create twice writes the same text
        /// rather than doubling it.
        /// </summary>
        StringBuilder generatedCode;
        String _nameSpaceName;
        Enums.DBVersion _dBVersion;
        /// <summary>
        /// Set only by the constructor's switch and read by Create inside its format strings, so
        /// both must be set before Create runs.
        /// </summary>
        string parameterClass;
        Enums.Language _languageType;
        string dbEnumType;
        /// <summary>
        /// Only stores settings and derives the type names; no text is produced until Create is
        /// called.
        /// </summary>
        public HelperClassGenerator(Enums.DBVersion dBVersion, String objectName, String nameSpaceName, Field[] fields, String[] dependentObjects, Enums.DotNetVersion version, Enums.Language languageType)
        {
            _objectName = objectName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            // Any other database version leaves parameterClass and dbEnumType null, and the
            // generated code then lacks those type names.
            switch(_dBVersion)
            {
                case Enums.DBVersion.SQLSERVER:
                    parameterClass = "SqlParameter";
                    dbEnumType = "SqlDbType";
                break;
                case Enums.DBVersion.DB2:
                    parameterClass = "DB2Parameter";
                    dbEnumType = "DB2Type";
                break;
            }
            _languageType = languageType;
        }

        public void Create()
        {
            // A fresh buffer per call keeps output from an earlier Create out of this file.
            generatedCode = new StringBuilder();
            // The VB text is produced by the same lines as C#, with the statement-ending semicolon
            // added only for C#.
            string importOrUsing = _languageType == Enums.Language.CSharp ? "using" : "Imports";
            // Each import line differs only in keyword and terminator; "System" gives "using
            // System;" for C# and "Imports System" for VB.
            generatedCode.AppendLine(importOrUsing + " System" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing+ " System.Collections.Generic" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Text" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            // The provider import follows the database version; for a version other than these
            // two, neither SqlClient nor IBM.Data.DB2 is imported.
            if (_dBVersion == Enums.DBVersion.SQLSERVER)
                generatedCode.AppendLine(importOrUsing + " System.Data.SqlClient" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Data" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine();
            if (_dBVersion == Enums.DBVersion.DB2)
                generatedCode.AppendLine(importOrUsing + " IBM.Data.DB2" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            if(_languageType == Enums.Language.CSharp)
            {
                // AppendFormat does not end the line, so the AppendLine after it is needed; a
                // namespace "Acme" gives "namespace Acme.DataAccess".
                generatedCode.AppendFormat("namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("{");
                generatedCode.AppendLine("\tpublic class Helper");
                generatedCode.AppendLine("\t{");
                // A static backing field, so the connection string set once is seen by every user
                // of the generated Helper class.
                generatedCode.AppendLine("\t\tprivate static string _connectionString;");
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\tpublic static string ConnectionString");
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t\tget");
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\tif (string.IsNullOrEmpty(_connectionString))");
                // The generated getter refers to a CustomException type, which the target project
                // has to supply for this code to compile.
                generatedCode.AppendLine("\t\t\t\t\tCustomException.ThrowCustomException(\"Helper.ConnectionString has not been set\");");
                generatedCode.AppendLine("\t\t\t\treturn _connectionString;");
                generatedCode.AppendLine("\t\t\t}");
                generatedCode.AppendLine("\t\t\tset { _connectionString = value; }");
                generatedCode.AppendLine("\t\t}");

                generatedCode.AppendLine();
                // dbEnumType is joined into the format string and parameterClass fills {0}; for
                // SQL Server this gives "public SqlParameter GetCommandParameter(string paramName,
                // SqlDbType dbType, int? size, object value, ParameterDirection direction)".
                // Unlike ConnectionString, the method is not static.
                generatedCode.AppendFormat("\t\tpublic {0} GetCommandParameter(string paramName, "+dbEnumType+" dbType, int? size, object value, ParameterDirection direction)", parameterClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t{");
                // Left without a line end on purpose; the shared AppendLine after the language
                // blocks finishes this line.
                generatedCode.AppendFormat("\t\t\t{0} param = new {0}();", parameterClass);
            }

            // For a language that is neither CSharp nor VisualBasic neither header is written, and
            // the shared lines below then produce an incomplete file.
            if(_languageType == Enums.Language.VisualBasic)
            {
                // The VB header opens no braces; the End Class and End Namespace lines at the end
                // of Create close these blocks.
                generatedCode.AppendFormat("Namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\tPublic Class Helper");
                // Dim Shared makes the VB field shared across instances, matching the static field
                // in the C# branch.
                generatedCode.AppendLine("\t\tDim Shared m_connectionString As String");
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\tPublic Shared Property ConnectionString() As String");
                generatedCode.AppendLine("\t\t\tGet");
                generatedCode.AppendLine("\t\t\t\tIf string.IsNullOrEmpty(m_connectionString) Then");
                generatedCode.AppendLine("\t\t\t\t\tCustomException.ThrowCustomException(\"Helper.ConnectionString has not been set\")");
                generatedCode.AppendLine("\t\t\t\tEnd If");
                generatedCode.AppendLine("\t\t\t\tReturn m_connectionString");
                generatedCode.AppendLine("\t\t\tEnd Get");
                generatedCode.AppendLine("\t\t\tSet");
                generatedCode.AppendLine("\t\t\t\tm_connectionString = value");
                generatedCode.AppendLine("\t\t\tEnd Set");
                generatedCode.AppendLine("\t\tEnd Property");
                generatedCode.AppendLine();
                generatedCode.AppendFormat("\t\tPublic Function GetCommandParameter(ByVal paramName As String, ByVal dbType As " + dbEnumType + ", ByVal size As Integer?, ByVal value As object, ByVal direction As ParameterDirection) As {0}", parameterClass);
                generatedCode.AppendLine();
                // For DB2 this gives "Dim param As DB2Parameter = New DB2Parameter", again without
                // a line end.
                generatedCode.AppendFormat("\t\t\tDim param As {0} = New {0}", parameterClass);
            }
            // Ends the parameter declaration line started in whichever language branch ran.
            generatedCode.AppendLine();
            // Sets a property named after the enum type, for example param.SqlDbType or
            // param.DB2Type, so the property name and enum name have to agree.
            generatedCode.AppendLine("\t\t\tparam." + dbEnumType + " = dbType" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine("\t\t\tparam.Direction = direction" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine("\t\t\tparam.ParameterName = paramName" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            // The C# if has no braces, so it governs only the single Size line; the VB If needs
            // the End If added below.
            if(_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t\tif (size != null)");
            else
                generatedCode.AppendLine("\t\t\tIf (size IsNot Nothing) Then");
            // Size is set only when a value is given, leaving the provider default otherwise.
            generatedCode.AppendLine("\t\t\t\tparam.Size = size.Value" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            if (_languageType == Enums.Language.VisualBasic)
            {
                generatedCode.AppendLine("\t\t\t\tEnd If");
            }
            generatedCode.AppendLine("\t\t\tparam.Value = value" + (_languageType == Enums.Language.CSharp ? ";" : ""));
            // The same lower-case "return" works in both outputs because VB keywords ignore case.
            generatedCode.AppendLine("\t\t\treturn param"+ (_languageType == Enums.Language.CSharp ? ";" : ""));
            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t}");
            else
                generatedCode.AppendLine("\t\tEnd Function");

            // These closing lines must match the openings written in the header branches: two
            // braces for C#, End Class and End Namespace for VB.
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t}");
                generatedCode.AppendLine("}");
            }
            else
            {
                generatedCode.AppendLine("\tEnd Class");
                generatedCode.AppendLine("End Namespace");
            }
            // The file is written only after the whole text is built, so the text stays in memory
            // until this call.
            WriteGeneratedCode(generatedCode);
        }

        /// <summary>
        /// This mirrors the interface writer: it always overwrites Helper.cs or Helper.vb and needs
        /// the DataAccessLayer folder to exist already.
        /// </summary>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            // Declared outside the try so that finally can flush and close it.
            StreamWriter sw = null;

            try
            {
                // With GenerationWritePath "C:\Gen" the C# result is
                // "C:\Gen\DataAccessLayer\Helper.cs".
                string path = Path.Combine(Settings.Default.GenerationWritePath, @"DataAccessLayer")+ @"\" + (_languageType == Enums.Language.CSharp ? "Helper.cs" : "Helper.vb");
                sw = new System.IO.StreamWriter(path);
                sw.Write(generatedCode.ToString());
            }
            catch (Exception ex)
            {
                // The error is shown and logged but not rethrown, so Create returns normally after
                // a failed write.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The writer is null when its constructor failed, and then there is nothing to
                // flush or close.
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }
            }
        }
    }
}
