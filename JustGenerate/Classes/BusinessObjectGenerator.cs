/*
 * Builds the source text of a plain data class, in C# or VB.NET, from an array of fields and
 * writes it to a .cs or .vb file in a DataAccessLayer folder under the configured generation path.
 * Create drives the work. It appends imports and the namespace opening, then the class
 * declaration, then regions for backing fields, public properties and constructors, then the
 * closing lines, and finally writes the file. Every helper appends to the one StringBuilder passed
 * in and branches on the language setting at each step. When the WCF flag is set, serialization
 * attributes and their import are added, and after a successful write the UpdateUI event reports
 * the file name.
 */
using System;
using System.Text;
using static JustGenerate.Constants.Enums;
using JustGenerate.Data;
using System.Windows.Forms;
using JustGenerate.Constants;
using System.IO;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    /// <summary>
    /// Create is the only public entry point, and each call rebuilds the output from an empty
    /// builder, so calling it again regenerates and rewrites the file.
    /// </summary>
    public class BusinessObjectGenerator : IDisposable
    {
        private string _objectName;
        /// <summary>
        /// The order of this array sets the order of the backing fields, the properties and the
        /// full constructor's parameters.
        /// </summary>
        private Field[] _fields;
        private string[] _dependentObjects;
        /// <summary>
        /// Only VERSION3_5 is checked, and it adds a System.Linq import in AppendHeader.
        /// </summary>
        private DotNetVersion _version;
        /// <summary>
        /// Created anew by each Create call and released by Dispose.
        /// </summary>
        private StringBuilder generatedCode;
        /// <summary>
        /// The generated namespace is this value with ".DataAccess" appended.
        /// </summary>
        private string _nameSpaceName;
        /// <summary>
        /// Passed to Helper.ResolveDbVersionDataType with each field's database type to choose the
        /// emitted type name.
        /// </summary>
        private DBVersion _dBVersion;
        /// <summary>
        /// When true, the class gets DataContract, each property gets DataMember, and the header
        /// imports System.Runtime.Serialization.
        /// </summary>
        private bool _wcfLayer;
        private bool _disposed;
        private bool _complexObject;
        /// <summary>
        /// Every emitter compares only against Language.CSharp, so any other value takes the VB.NET
        /// branch.
        /// </summary>
        private Language _languageType;

        #region Events
        public delegate void UIEventHandler(UIEventArgs arg);
        /// <summary>
        /// Raised once per successful file write, carrying the generated file name.
        /// </summary>
        public event UIEventHandler UpdateUI;

        #endregion

        /// <summary>
        /// Only stores the arguments; no text is produced until Create is called.
        /// </summary>
        public BusinessObjectGenerator(DBVersion dBVersion,string objectName, string nameSpaceName, Field[] fields,
            string[] dependentObjects, DotNetVersion version, bool wcfLayer, Language languageType,bool complexObject)
        {
            _objectName = objectName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            _wcfLayer = wcfLayer;
            _languageType = languageType;
            _disposed = false;
            _complexObject = complexObject;
        } 

        /// <summary>
        /// The finalizer just calls Dispose.
        /// </summary>
        ~BusinessObjectGenerator()
        {
            Dispose();
        }

        public void Create()
        {
            generatedCode = new StringBuilder();
            AppendHeader(generatedCode);
            // The attribute must come before the class line; the VB form ends in " _" so that it
            // continues onto the Public Class line.
            if (_wcfLayer)
            {
                if (_languageType == Language.CSharp)
                    generatedCode.AppendLine("\t[DataContract()]");
                else
                    generatedCode.AppendLine("\t<DataContract()> _");

            }

            if (_languageType == Language.CSharp)
                generatedCode.AppendFormat("\tpublic class {0}", Helper.CapitaliseFirstChar(_objectName));
            else
                generatedCode.AppendFormat("\tPublic Class {0}", Helper.CapitaliseFirstChar(_objectName));

            // AppendFormat adds no line break, so one is added here to end the class declaration
            // line.
            generatedCode.AppendLine();
            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t{");

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#region Private Fields");
            else
                generatedCode.AppendLine("\t\t#Region \"Private Fields\"");

            AppendPrivateFields(generatedCode);

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");

            generatedCode.AppendLine();

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#region Public Fields");
            else
                generatedCode.AppendLine("\t\t#Region \"Public Fields\"");

            AppendPublicFields(generatedCode);

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");

            generatedCode.AppendLine();

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#region Constructors");
            else
                generatedCode.AppendLine("\t\t#Region \"Constructors\"");

            AppendConstructors(generatedCode);

            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");
            // These lines close both the class and the namespace opened in AppendHeader; in VB the
            // namespace had no brace, so End Namespace closes it.
            if (_languageType == Language.CSharp)
            {
                generatedCode.AppendLine("\t}");
                generatedCode.AppendLine("}");
            }
            else
            {
                generatedCode.AppendLine("\tEnd Class");
                generatedCode.AppendLine("End Namespace");
            }
            // The file is written only after the whole text has been built.
            WriteGeneratedCode(generatedCode);
        }


        /// <summary>
        /// Emits a parameterless constructor and then a full constructor that takes one parameter
        /// per field and assigns each to its backing field.
        /// </summary>
        private void AppendConstructors(StringBuilder generatedCode)
        {
            if (_languageType == Language.CSharp)
            {
                generatedCode.AppendFormat("\t\tpublic {0}()", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t}");
            }
            else
            {
                // The format string has no placeholder, because a VB constructor is always Sub
                // New; the object name argument does not reach the output.
                generatedCode.AppendFormat("\t\tPublic Sub New()", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\tEnd Sub");
            }

            if (_languageType == Language.CSharp)
            {
                generatedCode.AppendFormat("\t\tpublic {0}({1})", Helper.CapitaliseFirstChar(_objectName),
                    CreateFieldList());
                generatedCode.AppendLine("\t\t{");
            }
            else
            {
                // Only {1}, the parameter list, is used here; the class name argument at index 0
                // is not emitted.
                generatedCode.AppendFormat("\t\tPublic Sub New({1})", Helper.CapitaliseFirstChar(_objectName),
                   CreateFieldList());
                generatedCode.AppendLine();
            }

            // The target names match AppendPrivateFields: a field "CustomerId" yields "_customerId
            // = customerId;" in C# and "m_customerId = customerId" in VB.
            foreach (Field field in _fields)
            {
                if (_languageType == Language.CSharp)
                    generatedCode.AppendFormat("\t\t\t_{0} = {0}" + (_languageType == Language.CSharp ? ";" : ""),
                    Helper.SetFirstCharLowercase(field.Name));
                else
                    generatedCode.AppendFormat("\t\t\tm_{0} = {0}" + (_languageType == Language.CSharp ? ";" : ""),
                    Helper.SetFirstCharLowercase(field.Name));
                generatedCode.AppendLine();
            }
            if (_languageType == Language.CSharp)
                generatedCode.AppendLine("\t\t}");
            else
                generatedCode.AppendLine("\t\tEnd Sub");
        }

        /// <summary>
        /// Builds the full constructor's parameter list with types from
        /// Helper.ResolveDbVersionDataType. The first entry has no leading comma, so two fields
        /// give "T1 id,T2 name" in C# or "ByVal id As T1,ByVal name As T2" in VB. An empty field
        /// array gives "", and the trailing _dBVersion argument has no placeholder in any format.
        /// </summary>
        private string CreateFieldList()
        {
            string returnValue = "";
            for (int i = 0; i < _fields.Length; i++)
            {
                if (i == 0)
                {
                    if (_languageType == Language.CSharp)
                        returnValue = string.Format("{0}{1} {2}", returnValue, Helper.ResolveDbVersionDataType(_fields[i].DBDataType,
                            _dBVersion, _languageType), Helper.SetFirstCharLowercase(_fields[i].Name), _dBVersion);
                    else
                        returnValue = string.Format("{0}ByVal {2} As {1}", returnValue,
                            Helper.ResolveDbVersionDataType(_fields[i].DBDataType,
                            _dBVersion, _languageType), Helper.SetFirstCharLowercase(_fields[i].Name), _dBVersion);

                }
                else
                    if (_languageType == Language.CSharp)
                        returnValue = string.Format("{0},{1} {2}", returnValue, Helper.ResolveDbVersionDataType(_fields[i].DBDataType,
                            _dBVersion, _languageType), Helper.SetFirstCharLowercase(_fields[i].Name), _dBVersion);
                    else
                        returnValue = string.Format("{0},ByVal {2} As {1}", returnValue,
                            Helper.ResolveDbVersionDataType(_fields[i].DBDataType,
                            _dBVersion, _languageType), Helper.SetFirstCharLowercase(_fields[i].Name), _dBVersion);
            }

            return returnValue;
        }



        /// <summary>
        /// Writes to GenerationWritePath\DataAccessLayer, creating that folder if it is absent. The
        /// file name is the capitalised object name plus .cs or .vb. Any exception is shown in a
        /// message box and logged but not rethrown, so Create returns normally and UpdateUI is not
        /// raised.
        /// </summary>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter streamWriter = null;
            try
            {
                if (!Directory.Exists(Path.Combine(Settings.Default.GenerationWritePath, "DataAccessLayer")))
                {
                    Directory.CreateDirectory(Path.Combine(Settings.Default.GenerationWritePath, "DataAccessLayer"));
                }
                // This name must match the one reported in FireUpdateUIEvent, which is built the
                // same way without the folder.
                var fileName = Path.Combine(Settings.Default.GenerationWritePath, "DataAccessLayer") + "\\" + Helper.CapitaliseFirstChar(_objectName) +
                               (_languageType == Language.CSharp ? ".cs" : ".vb");

                // StreamWriter(string) overwrites an existing file of the same name.
                streamWriter = new StreamWriter(fileName);
                streamWriter.Write(generatedCode.ToString());
                // The event fires after Write but before the finally block flushes and closes the
                // file.
                FireUpdateUIEvent(Helper.CapitaliseFirstChar(_objectName) + (_languageType == Language.CSharp ? ".cs" : ".vb")
                    );
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The writer is null if the directory calls or the constructor threw, so it is
                // flushed and closed only when it was actually opened.
                if (streamWriter != null)
                {
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Emits one public property per field, each wrapping the backing field named in
        /// AppendPrivateFields. A failure part-way is shown and logged, and Create still goes on to
        /// write whatever text was built.
        /// </summary>
        private void AppendPublicFields(StringBuilder generatedCode)
        {
            try
            {
                foreach (Field field in _fields)
                {
                    if (_wcfLayer)
                    {
                        if (_languageType == Language.CSharp)
                            generatedCode.AppendLine("\t\t[DataMember]");
                        else
                            generatedCode.AppendLine("\t\t<DataMember()> _");
                    }
                    if (_languageType == Language.CSharp)
                    {
                        generatedCode.AppendFormat("\t\tpublic {0} {1}", Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType),
                            Helper.CapitaliseFirstChar(field.Name));
                        generatedCode.AppendLine();
                        generatedCode.AppendLine("\t\t{");
                        // The backing-field name must match AppendPrivateFields exactly, or the
                        // generated C# will not compile.
                        generatedCode.AppendLine("\t\t\t get{ return _" + Helper.SetFirstCharLowercase(field.Name) + "; }");
                        generatedCode.AppendLine("\t\t\t set{ _" + Helper.SetFirstCharLowercase(field.Name) + " = value; }");
                        generatedCode.AppendLine("\t\t}");
                    }
                    else
                    {
                        // The placeholders are reversed for VB: {1} is the property name and {0}
                        // is its type.
                        generatedCode.AppendFormat("\t\tPublic Property {1}() As {0}",
                            Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType),
                            Helper.CapitaliseFirstChar(field.Name));
                        generatedCode.AppendLine();
                        generatedCode.AppendLine("\t\t\tGet");
                        generatedCode.AppendLine("\t\t\t\treturn m_" + Helper.SetFirstCharLowercase(field.Name));
                        generatedCode.AppendLine("\t\t\tEnd Get");
                        // The VB setter repeats the resolved type for its Value parameter.
                        generatedCode.AppendFormat("\t\t\t Set(ByVal Value As {0})",
                            Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType));
                        generatedCode.AppendLine();
                        generatedCode.AppendLine("\t\t\t\tm_" + Helper.SetFirstCharLowercase(field.Name) + " = value");
                        generatedCode.AppendLine("\t\t\tEnd Set");
                        generatedCode.AppendLine("\t\t\tEnd Property");


                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
        }


        /// <summary>
        /// Writes the import lines, then opens the namespace. The C# "{" is closed by the final "}"
        /// in Create, and VB is closed by End Namespace.
        /// </summary>
        private void AppendHeader(StringBuilder generatedCode)
        {
            string usingString = _languageType == Language.CSharp ? "using" : "Imports";

            // Only C# import lines take a trailing semicolon; VB Imports lines take none.
            generatedCode.AppendLine(usingString + " System" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(usingString + " System.Collections.Generic" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(usingString + " System.Data.SqlTypes" + (_languageType == Language.CSharp ? ";" : ""));
            // System.Linq is imported only for VERSION3_5; every other version gets the same
            // imports without it.
            if (_version == DotNetVersion.VERSION3_5)
                generatedCode.AppendLine(usingString + " System.Linq" + (_languageType == Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(usingString + " System.Text" + (_languageType == Language.CSharp ? ";" : ""));
            if (_wcfLayer)
                generatedCode.AppendLine(usingString + " System.Runtime.Serialization" + (_languageType == Language.CSharp ? ";" : ""));

            generatedCode.AppendLine();
            if (_languageType == Language.CSharp)
            {
                generatedCode.AppendFormat("namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("{");
            }
            else
            {
                generatedCode.AppendFormat("Namespace {0}.DataAccess", _nameSpaceName);
                generatedCode.AppendLine();
            }

        }

        /// <summary>
        /// Emits one backing field per entry in _fields, with its first character lowercased and
        /// prefixed "_" in C# or "m_" in VB. AppendConstructors and AppendPublicFields rebuild the
        /// same names.
        /// </summary>
        private void AppendPrivateFields(StringBuilder generatedCode)
        {
            foreach (Field field in _fields)
            {
                if (_languageType == Language.CSharp)
                    generatedCode.AppendFormat("\t\tprivate {0} _{1};", Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType),
                       Helper.SetFirstCharLowercase(field.Name));
                else
                    generatedCode.AppendFormat("\t\tDim m_{1} As {0}",
                       Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType),
                        Helper.SetFirstCharLowercase(field.Name));
                generatedCode.AppendLine();
            }
        }

        #region UiEvents
        /// <summary>
        /// The event is raised only when a handler is attached, which avoids a null invocation.
        /// </summary>
        private void FireUpdateUIEvent(string message)
        {
            if (UpdateUI != null)
            {
                UpdateUI(new UIEventArgs(message));
            }
        }
        #endregion

        /// <summary>
        /// Drops the builder reference so its text can be collected; the file already written is
        /// not affected.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                if (generatedCode != null)
                {
                    generatedCode = null;
                }
            }
        }
    }
}
