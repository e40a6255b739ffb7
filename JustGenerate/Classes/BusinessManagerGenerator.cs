/*
 * Generates the source text of a business-layer manager class, in C# or Visual Basic, that wraps a
 * generated data-access object and forwards CRUD and custom-method calls to it. Create is the
 * entry point: it makes one StringBuilder, stores it in a field, and calls the append helpers in a
 * fixed order: header and namespace, class opening, private fields, constructors, the public
 * methods picked by the CRUDOptions flags, the dispose members, then the closing lines. It then
 * writes the text to a file and raises UpdateUI with that file's name. Each append step branches
 * on the chosen language, so both outputs have their sections in the same order. The helpers write
 * into the builder that Create has just made, so they only work when called through Create.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.IO;
using MySqlStoredProcGenerator.Data;
using JustGenerate.Constants;
using JustGenerate.Data;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    /// <summary>
    /// Holds everything one manager class needs as constructor state, so a single instance can
    /// produce its file by calling Create, and can call it again to rebuild the same file.
    /// </summary>
    public class BusinessManagerGenerator : IDisposable
    {
        /// <summary>
        /// Signature for UpdateUI handlers; the argument carries a plain message, here the bare
        /// name of the written file.
        /// </summary>
        public delegate void UIEventHandler (UIEventArgs arg);
        /// <summary>
        /// Raised at most once per Create call, only after the file text was written without an
        /// exception, for example with "CustomerManager.cs" as the message.
        /// </summary>
        public event UIEventHandler UpdateUI;

        #region Private Fields

        /// <summary>
        /// Table or object name. Its capitalised form names the generated class, the data type it
        /// wraps and the output file. Its lowercase-first form names the entity parameters of Add
        /// and Modify.
        /// </summary>
        private string _objectName;
        /// <summary>
        /// Scanned in array order by the primary-key helpers. Only the first field flagged PK is
        /// ever used.
        /// </summary>
        private Field[] _fields;
        private string[] _dependentObjects;
        /// <summary>
        /// Only compared against VERSION3_5, which adds a System.Linq import to the header; any
        /// other value leaves that import out.
        /// </summary>
        private Enums.DotNetVersion _version;
        /// <summary>
        /// Shared output buffer for all append helpers. Create replaces it with a new builder on
        /// every call, and Dispose drops the reference.
        /// </summary>
        private StringBuilder generatedCode;
        /// <summary>
        /// Root namespace. The generated file imports its DataAccess child and declares its
        /// BusinessManager child.
        /// </summary>
        private string _nameSpaceName;
        /// <summary>
        /// Passed with the language to Helper.ResolveDbVersionDataType so that database column
        /// types become type names in the generated signatures.
        /// </summary>
        private Enums.DBVersion _dBVersion;
        /// <summary>
        /// Flags that decide which of GetById, GetAll, Add, Modify, Delete and the custom methods
        /// are emitted; each flag is checked on its own.
        /// </summary>
        private CRUDOptions _crudOption;
        /// <summary>
        /// Chooses between C# and Visual Basic syntax at every append step. Code that is not CSharp
        /// takes the Visual Basic branches.
        /// </summary>
        private Enums.Language _languageType;
        private bool _disposed;
        /// <summary>
        /// Custom methods keyed by method name. Within each list, the first entry decides the
        /// owning table and the method family.
        /// </summary>
        private Dictionary<string, List<CustomField>> _customMethods;

        #endregion

        /// <summary>
        /// Only stores the arguments and does no validation. A null field array or custom-method
        /// map fails later, when Create reaches the code that reads it.
        /// </summary>
        public BusinessManagerGenerator(Enums.DBVersion dBVersion, string objectName, string nameSpaceName, Field[] fields, string[] dependentObjects, Enums.DotNetVersion version, CRUDOptions crudOption, Enums.Language languageType, Dictionary<string, List<CustomField>> customMethods)
        {
            _objectName = objectName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            _crudOption = crudOption;
            _languageType = languageType;
            _disposed = false;
            _customMethods = customMethods;
        }

        /// <summary>
        /// The finalizer only runs Dispose, which releases the builder reference; the class holds
        /// no other resource.
        /// </summary>
        ~BusinessManagerGenerator()
        {
            Dispose();
        }

        /// <summary>
        /// create the generated classes up for the manager and facade level for business layer.
        /// </summary>
        public void Create()
        {
            // A new builder on each call means running Create twice produces the same file, not
            // doubled text.
            generatedCode = new StringBuilder();

            // The header also opens the namespace, which the closing lines at the end of this
            // method must match.
            AppendHeader(generatedCode);

            // C# opens the class body with a brace. Visual Basic has no brace, so it puts the
            // Implements line right after the class line instead.
            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("\tpublic class {0}Manager: IDisposable", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t{");
            }
            else
            {
                generatedCode.AppendFormat("\tPublic Class {0}Manager ", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\tImplements IDisposable");
            }

            // Region markers use each language's own directive syntax, with quoted names for
            // Visual Basic.
            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#region Private Fields");
            else
                generatedCode.AppendLine("\t\t#Region \"Private Fields\"");

            // The private fields must come first so that the manager field exists before the
            // constructor code that assigns it.
            AppendPrivateFields(generatedCode);
            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");

            generatedCode.AppendLine();

            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#region Constructors");
            else
                generatedCode.AppendLine("\t\t#Region \"Constructors\"");

            // The constructors follow the fields; in C# this also emits the finalizer that calls
            // the Dispose(bool) produced later by the public-methods step.
            AppendConstructors(generatedCode);

            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");

            generatedCode.AppendLine();
            
            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#region Public Methods");
            else
                generatedCode.AppendLine("\t\t#Region \"Public Methods\"");

            // Also emits the dispose members at its end, so the Public Methods region holds them
            // as well.
            AppendPublicMethods(generatedCode, _customMethods);

            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t#endregion");
            else
                generatedCode.AppendLine("\t\t#End Region");


            // The first C# brace closes the class and the second closes the namespace brace opened
            // in AppendHeader. Visual Basic closes both with End statements.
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


            // The file is written only once the whole text is built, so a failure earlier in
            // Create leaves any existing file as it was.
            WriteGeneratedCode(generatedCode);
        }
        
        #region Private Helper Methods

        /// <summary>
        /// get the primary key value from fields array
        /// </summary>
        /// <returns>primary key field</returns>
        private string GetPKFromFields()
        {
            // Returns the name of the first field flagged PK and ignores any later ones; returns
            // null when no field is flagged, which AppendPublicMethods treats as having no key.
            foreach (Field field in _fields)
            {
                if (field.PK)
                {
                    return field.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// get the datatype value for primary key from fields array
        /// </summary>
        /// <returns>field data type</returns>
        private string GetPKDataType()
        {
            // Uses the same first-PK scan as GetPKFromFields, so the name and type always describe
            // the same field. The "??UNKNOWN??" text only comes back when no key exists, and the
            // GetById and Delete paths check for that case before they call this.
            foreach (Field field in _fields)
            {
                if (field.PK)
                {
                    return Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType);
                }
            }
            return "??UNKNOWN??";
        }


        /// <summary>
        /// Appends the constructors.
        /// </summary>
        /// <param name="generatedCode">The string builder.</param>
        private void AppendConstructors(StringBuilder generatedCode)
        {
            
            // Emits a parameterless constructor named after the manager class in C#, or Sub New in
            // Visual Basic.
            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendFormat("\t\tpublic {0}Manager()", Helper.CapitaliseFirstChar(_objectName));
            else
                generatedCode.AppendFormat("\t\tPublic Sub New()", Helper.CapitaliseFirstChar(_objectName));

            generatedCode.AppendLine();

            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t{");

            // The generated constructor creates the data object. Each forwarding method then
            // checks this field for null and returns a fallback value when it is unset.
            generatedCode.AppendFormat("\t\t\tmanager = new {0}Data()" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName));
            generatedCode.AppendLine();

            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t}");
            else
                generatedCode.AppendLine("\t\tEnd Sub");

            // Only C# gets a finalizer here. The Visual Basic Finalize override is emitted by
            // GenerateDisposableMethod instead.
            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
                generatedCode.AppendFormat("\t\t~{0}Manager()", Helper.CapitaliseFirstChar(_objectName));

            generatedCode.AppendLine();

            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t{");
                // The generated finalizer passes false, so the Dispose(bool) body skips disposing
                // the wrapped data object and only sets the disposed flag.
                generatedCode.AppendLine("\t\t\tDispose(false);");
            }
            generatedCode.AppendLine();


            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t}");
        }


        /// <summary>
        /// Writes the generated code.
        /// </summary>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter sw = null;
            try
            {

                // Creates the BusinessLayer subfolder under the configured generation path when it
                // does not exist yet, so that opening the writer does not fail for a missing
                // folder.
                if (!Directory.Exists(Path.Combine(Settings.Default.GenerationWritePath, "BusinessLayer")))
                {
                    Directory.CreateDirectory(Path.Combine(Settings.Default.GenerationWritePath, "BusinessLayer"));
                }
                // For example, a generation path of C:\Out and an object whose capitalised name is
                // Customer give C:\Out\BusinessLayer\CustomerManager.cs, or CustomerManager.vb for
                // Visual Basic.
                string pathToWrite = Path.Combine(Settings.Default.GenerationWritePath, "BusinessLayer") + "\\" + Helper.CapitaliseFirstChar(_objectName) + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? "Manager.cs" : "Manager.vb");

                
                // StreamWriter with a path replaces any existing file of that name rather than
                // appending to it.
                sw = new StreamWriter(pathToWrite);
                sw.Write(generatedCode.ToString());
                // Reached only when the writer opened and the write returned, so listeners are
                // never told about a file that failed to open.
                FireUpdateUIEvent(Helper.CapitaliseFirstChar(_objectName) + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? "Manager.cs" : "Manager.vb"));
            }
            catch (Exception e)
            {
                // Errors are shown in a message box and logged but not rethrown, so Create returns
                // normally and the caller gets no exception.
                MessageBox.Show(e.Message);
                ExceptionLogger.LogException(e);
            }
            finally
            {
                // The writer is flushed and closed even after a failed write. It is null only when
                // the exception came before the writer was created.
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }
            }
        }


        /// <summary>
        /// Appends the private fields.
        /// </summary>
        /// <param name="generatedCode">The string builder.</param>
        private void AppendPrivateFields(StringBuilder generatedCode)
        {
            // Declares the wrapped data object field, typed as the object name plus Data, for
            // example CustomerData.
            if (_languageType == JustGenerate.Constants.Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("\t\tprivate {0}Data manager;", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();

                // This flag is read and set by the generated C# Dispose(bool), which uses it to
                // ignore repeated disposal.
                generatedCode.AppendLine("\t\tprivate bool _IsDisposed = false;");
            }
            else
            {
                // Visual Basic gets only the manager field. Its generated Dispose keeps its
                // already-done state in a Static local instead of a class field.
                generatedCode.AppendFormat("\t\tDim manager As {0}Data", Helper.CapitaliseFirstChar(_objectName));
            }

            generatedCode.AppendLine();
        }

        /// <summary>
        /// Appends the header.
        /// </summary>
        /// <param name="generatedCode">The string builder.</param>
        private void AppendHeader(StringBuilder generatedCode)
        {
            // One keyword serves every import line. Only C# gets the trailing semicolon, added by
            // the repeated ternaries below.
            string importOrUsing = _languageType == JustGenerate.Constants.Enums.Language.CSharp ? "using" : "Imports";

            generatedCode.AppendLine(importOrUsing + " System" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine(importOrUsing + " System.Collections.Generic" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));

            // System.Linq is imported only for the 3.5 target.
            if (_version == JustGenerate.Constants.Enums.DotNetVersion.VERSION3_5)
                generatedCode.AppendLine(importOrUsing + " System.Linq" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));

            generatedCode.AppendLine(importOrUsing + " System.Text" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
            generatedCode.AppendLine();
            // Imports the DataAccess namespace under the same root, for example MyApp.DataAccess
            // for a root of MyApp.
            generatedCode.AppendFormat(importOrUsing + " {0}.DataAccess" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), _nameSpaceName);
            generatedCode.AppendLine();
            generatedCode.AppendLine();

            // C# opens a namespace brace that Create closes at the end. Visual Basic's namespace
            // is ended by End Namespace there.
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("namespace {0}.BusinessManager", _nameSpaceName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("{");
            }
            else
            {
                generatedCode.AppendFormat("Namespace {0}.BusinessManager", _nameSpaceName);
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Appends the public methods.
        /// </summary>
        /// <param name="generatedCode">The string builder.</param>
        /// <param name="_customMethods">The custom methods</param>
        private void AppendPublicMethods(StringBuilder generatedCode, Dictionary<string,List<CustomField>> _customMethods)
        {
            // Computed once. Without a primary-key field, the GetById and Delete methods are left
            // out entirely even when their flags are set.
            bool containsPrimaryKeyField = (string.IsNullOrEmpty(GetPKFromFields())? false : true);

            if (_crudOption.GetById)
            {
                if (containsPrimaryKeyField)
                {
                    // The key parameter name is the key field name fully lowercased, so a key
                    // field CustomerID becomes customerid in both the signature and the forwarding
                    // call.
                    if (_languageType == Enums.Language.CSharp)
                        generatedCode.AppendFormat("\t\tpublic {0} Get{0}({2} {1})", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()), GetPKDataType());
                    else
                        generatedCode.AppendFormat("\t\tPublic Function Get{0}(ByVal {1} As {2}) As {0}", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()), Helper.SetFirstCharLowercase(GetPKDataType()));
                    
                    generatedCode.AppendLine();

                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t{");
                        // Every generated method follows the same shape: forward to the data
                        // object when it is set, otherwise fall through to a default return (null,
                        // false or 0).
                        generatedCode.AppendLine("\t\t\tif (manager != null)");
                    }
                    else
                        generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");
                    
                    generatedCode.AppendFormat("\t\t\t\treturn manager.Get{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()));
                    generatedCode.AppendLine();

                    if (_languageType == Enums.Language.VisualBasic)
                        generatedCode.AppendLine("\t\t\tEnd If");

                    if (_languageType == Enums.Language.CSharp)
                    {                       
                        generatedCode.AppendLine("\t\t\treturn null" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));                       
                        generatedCode.AppendLine("\t\t}");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\tReturn Nothing");                       
                        generatedCode.AppendLine("\t\tEnd Function");
                    }
                }
            }
            // The get-all method has the same Get{Object} name as GetById but no parameters, so in
            // C# the two are overloads with different return types.
            if (_crudOption.GetAll)
            {
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendFormat("\t\tpublic List<{0}> Get{0}()", Helper.CapitaliseFirstChar(_objectName));
                else
                    generatedCode.AppendFormat("\t\tPublic Function Get{0}() As List(Of {0})", Helper.CapitaliseFirstChar(_objectName));


                generatedCode.AppendLine();

                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                }
                else
                    generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");
                
                generatedCode.AppendFormat("\t\t\t\treturn manager.Get{0}()" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();

                if (_languageType == Enums.Language.VisualBasic)
                    generatedCode.AppendLine("\t\t\tEnd If");

                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\treturn null" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));

                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\tReturn Nothing");
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }
            // The Add method takes the whole entity, named by the lowercase-first object name, and
            // forwards it unchanged to the data object's Add method.
            if (_crudOption.Add)
            {
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendFormat("\t\tpublic int? Add{1}({1} {0})", Helper.SetFirstCharLowercase(_objectName),
                                           Helper.CapitaliseFirstChar(_objectName));
                else
                    generatedCode.AppendFormat("\t\tPublic Function Add{1}(ByVal {0} As {1}) As Integer", Helper.SetFirstCharLowercase(_objectName),
                                           Helper.CapitaliseFirstChar(_objectName));

                generatedCode.AppendLine();

                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                }
                else
                    generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");
                generatedCode.AppendFormat("\t\t\t\treturn manager.Add{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(_objectName));
                generatedCode.AppendLine();

                if (_languageType == Enums.Language.VisualBasic)
                    generatedCode.AppendLine("\t\t\tEnd If");

                generatedCode.AppendLine("\t\t\treturn 0" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                        
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendLine("\t\t}");
                else
                    generatedCode.AppendLine("\t\tEnd Function");
            }

            // Modify returns the data object's boolean result, or false when no data object is
            // set.
            if (_crudOption.Modify)
            {
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendFormat("\t\tpublic bool Modify{1}({1} {0})", Helper.SetFirstCharLowercase(_objectName),Helper.CapitaliseFirstChar(_objectName));
                else
                    generatedCode.AppendFormat("\t\tPublic Function Modify{1}(ByVal {0} As {1}) As Boolean", Helper.SetFirstCharLowercase(_objectName),Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();

                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                }
                else
                   generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");

                generatedCode.AppendFormat("\t\t\t\treturn manager.Modify{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(_objectName));
                generatedCode.AppendLine();

                if (_languageType == Enums.Language.VisualBasic)
                    generatedCode.AppendLine("\t\t\tEnd If");

                generatedCode.AppendLine("\t\t\treturn false" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                    
                if (_languageType == Enums.Language.CSharp)
                    generatedCode.AppendLine("\t\t}");
                else
                    generatedCode.AppendLine("\t\tEnd Function");
            }

            // Delete also needs the primary key and uses the same lowercased key parameter name
            // and mapped type as GetById.
            if (_crudOption.Delete)
            {
                if (containsPrimaryKeyField)
                {
                    if (_languageType == Enums.Language.CSharp)
                        generatedCode.AppendFormat("\t\tpublic bool Delete{0}({1} {2})", Helper.CapitaliseFirstChar(_objectName), GetPKDataType(), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()));
                    else
                        generatedCode.AppendFormat("\t\tPublic Function Delete{0}(ByVal {1} As {2}) As Boolean", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()), Helper.SetFirstCharLowercase(GetPKDataType()));

                    generatedCode.AppendLine();

                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t{");
                        generatedCode.AppendLine("\t\t\tif (manager != null)");
                    }
                    else
                       generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");

                    generatedCode.AppendFormat("\t\t\t\treturn manager.Delete{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(GetPKFromFields() != null ? GetPKFromFields().ToLower() : GetPKFromFields()));
                    generatedCode.AppendLine();

                    if (_languageType == Enums.Language.VisualBasic)
                        generatedCode.AppendLine("\t\t\tEnd If");

                    
                    generatedCode.AppendLine("\t\t\treturn false" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                        
                    if (_languageType == Enums.Language.CSharp)
                        generatedCode.AppendLine("\t\t}");
                    else
                        generatedCode.AppendLine("\t\tEnd Function");
                }
            }

            // Iterates every entry in the custom-method map, so when this flag is set the map must
            // be non-null.
            if (_crudOption.Custom)
            {
                foreach(KeyValuePair<string,List<CustomField>> items in _customMethods)
                {
                    // Only methods whose first field belongs to this object's table are emitted.
                    // Reading index 0 requires each list to hold at least one entry, or an
                    // exception is thrown.
                    if (items.Value[0].TableName == _objectName)
                    {
                        string obj = null;
                        string callingParams = null;
                        List<string> methodParams = new List<string>();
                        List<string> callingMethodParams = new List<string>();

                        foreach (CustomField item in items.Value)
                        {
                            // A field becomes a parameter if it is custom or belongs to the UPDATE
                            // family. Other fields still count for choosing the table and family
                            // but add no parameter.
                            if (item.IsCustom ||
                                item.MethodFamily == Enums.MethodType.UPDATE)
                            {

                                if (_languageType == Enums.Language.CSharp)
                                    methodParams.Add(string.Format("{0} {1}", Helper.ResolveDbVersionDataType(item.DBDataType, _dBVersion, Enums.Language.CSharp), Helper.SetFirstCharLowercase(item.Name)));
                                else
                                    methodParams.Add(string.Format("ByVal {0} as {1}", Helper.SetFirstCharLowercase(item.Name), Helper.ResolveDbVersionDataType(item.DBDataType, _dBVersion, Enums.Language.VisualBasic)));

                                // The call arguments are built in the same loop as the
                                // declarations, so their order always matches the parameter order.
                                callingMethodParams.Add(Helper.SetFirstCharLowercase(item.Name));
                            }

                        }
                        // For example, fields City and Zip give a declaration list such as "string
                        // city, string zip" in C# and a call list of "city, zip"; with no
                        // qualifying fields, both lists are empty.
                        obj = String.Join(", ", methodParams.ToArray());
                        callingParams = String.Join(", ", callingMethodParams.ToArray());

                        // The method family comes from the first field only. A family other than
                        // SELECT, UPDATE or DELETE matches no case and adds no method.
                        switch (items.Value[0].MethodFamily)
                        {
                            // SELECT methods return a list of the entity type, with the dictionary
                            // key (first letter capitalised) as the method name on both the
                            // manager and the data object.
                            case Enums.MethodType.SELECT:

                                if (_languageType == Enums.Language.CSharp)
                                    generatedCode.AppendFormat("\t\tpublic List<{0}> {1}({2})", Helper.CapitaliseFirstChar(_objectName), Helper.CapitaliseFirstChar(items.Key), obj);
                                else
                                    generatedCode.AppendFormat("\t\tPublic Function {1}({2}) As List(Of {0})", Helper.CapitaliseFirstChar(_objectName), Helper.CapitaliseFirstChar(items.Key), obj);

                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                                }
                                else
                                    generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");

                                generatedCode.AppendFormat("\t\t\t\treturn manager.{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(items.Key), callingParams);
                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.VisualBasic)
                                    generatedCode.AppendLine("\t\t\tEnd If");

                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t\treturn null" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                                    
                                    generatedCode.AppendLine("\t\t}");
                                }
                                else
                                {
                                    generatedCode.AppendLine("\t\tReturn Nothing");

                                    generatedCode.AppendLine("\t\tEnd Function");
                                }
                                break;
                            // UPDATE methods return the data object's boolean result, or false
                            // when it is not set.
                            case Enums.MethodType.UPDATE:

                                if (_languageType == Enums.Language.CSharp)
                                    generatedCode.AppendFormat("\t\tpublic bool {1}({0})", obj, Helper.CapitaliseFirstChar(items.Key));
                                else
                                    generatedCode.AppendFormat("\t\tPublic Function {1}({0}) As Boolean", obj, Helper.CapitaliseFirstChar(items.Key));

                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                                }
                                else
                                    generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");

                                generatedCode.AppendFormat("\t\t\t\treturn manager.{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(items.Key), callingParams);
                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.VisualBasic)
                                    generatedCode.AppendLine("\t\t\tEnd If");

                                
                                    generatedCode.AppendLine("\t\t\treturn false" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                                    
                                    if (_languageType == Enums.Language.CSharp)
                                        generatedCode.AppendLine("\t\t}");
                                    else
                                        generatedCode.AppendLine("\t\tEnd Function");
                                
                                break;

                            // DELETE custom methods follow the same boolean pattern as UPDATE,
                            // with the parameters placed first in the format arguments.
                            case Enums.MethodType.DELETE:
                                if (_languageType == Enums.Language.CSharp)
                                    generatedCode.AppendFormat("\t\tpublic bool {0}({1})", Helper.CapitaliseFirstChar(items.Key), obj);
                                else
                                    generatedCode.AppendFormat("\t\tPublic Function {0}({1}) As Boolean", Helper.CapitaliseFirstChar(items.Key), obj);

                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                    generatedCode.AppendLine("\t\t\tif (manager != null)");
                                }
                                else
                                    generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");

                                generatedCode.AppendFormat("\t\t\t\treturn manager.{0}({1})" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""), Helper.CapitaliseFirstChar(items.Key), callingParams);
                                generatedCode.AppendLine();

                                if (_languageType == Enums.Language.VisualBasic)
                                    generatedCode.AppendLine("\t\t\tEnd If");
                                
                                    generatedCode.AppendLine("\t\t\treturn false" + (_languageType == JustGenerate.Constants.Enums.Language.CSharp ? ";" : ""));
                                   
                                    if (_languageType == Enums.Language.CSharp)
                                        generatedCode.AppendLine("\t\t}");
                                    else
                                        generatedCode.AppendLine("\t\tEnd Function");
                                
                                break;
                        }
                    }
                }
            }

            // The dispose members are always emitted last, whichever CRUD flags are set, and just
            // before Create closes the region.
            GenerateDisposableMethod();
        }

        /// <summary>
        /// Appends to the generatedCode field, not to a parameter. It relies on Create having set
        /// that field to the same builder the other helpers receive.
        /// </summary>
        private void GenerateDisposableMethod()
        {
            if (_languageType == Enums.Language.CSharp)
            {

                // The public C# Dispose runs the disposing path and then suppresses finalization,
                // so the generated finalizer does not run again after an explicit dispose.
                generatedCode.AppendLine("\t\tpublic void Dispose()");
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t\tDispose(true);");
                generatedCode.AppendLine("\t\t\tGC.SuppressFinalize(this);");
                generatedCode.AppendLine("\t\t}");
                generatedCode.AppendLine();

                generatedCode.AppendLine("\t\tprotected virtual void Dispose(bool IsDisposing)");
                generatedCode.AppendLine("\t\t{");
                // The generated flag turns a second Dispose call into a no-op; the data object is
                // disposed only on the explicit (true) path.
                generatedCode.AppendLine("\t\t\tif (_IsDisposed)");
                generatedCode.AppendLine("\t\t\t\treturn;");
                generatedCode.AppendLine("\t\t\tif (IsDisposing)");
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\tif (manager != null) manager.Dispose();");
                generatedCode.AppendLine("\t\t\t}");
                generatedCode.AppendLine("\t\t\t_IsDisposed = true;");
            }
            else
            {
                // In Visual Basic the generated finalizer just calls the public Dispose, which has
                // its own repeat guard.
                generatedCode.AppendLine("\t\tProtected Overrides Sub Finalize()");
                generatedCode.AppendLine("\t\t\tDispose()");
            }
            generatedCode.AppendLine();

            if (_languageType == Enums.Language.CSharp)
                generatedCode.AppendLine("\t\t}");
            else
                generatedCode.AppendLine("\t\tEnd Sub");

            if (_languageType == JustGenerate.Constants.Enums.Language.VisualBasic)
            {
                generatedCode.AppendLine("\t\tPublic Sub Dispose() Implements System.IDisposable.Dispose");
                // A Static local keeps its value across calls in Visual Basic, so only the first
                // Dispose call reaches the data object.
                generatedCode.AppendLine("\t\t\tStatic done_before As Boolean = False");
                generatedCode.AppendLine("\t\t\tIf done_before Then Exit Sub");
                generatedCode.AppendLine("\t\t\t done_before = True");
                generatedCode.AppendLine("\t\t\tIf (manager IsNot Nothing) Then");
                generatedCode.AppendLine("\t\t\t manager.Dispose()");
                generatedCode.AppendLine("\t\tEnd If");
            }
            generatedCode.AppendLine();

            if (_languageType == Enums.Language.VisualBasic)
                generatedCode.AppendLine("\t\tEnd Sub");
        }

        #endregion

        #region Public Methods        

        /// <summary>
        /// Fires the update UI event.
        /// </summary>
        /// <param name="message">The message.</param>
        private void FireUpdateUIEvent(string message)
        {
            // Checks for subscribers first, so a generator with no UpdateUI handler still writes
            // its file without failing.
            if (this.UpdateUI != null)
            {
                this.UpdateUI(new UIEventArgs(message));
            }
        }     

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only releases the builder reference. Calling Create again afterwards still works,
            // because Create makes a new builder.
            if (!_disposed)
            {
                if (generatedCode != null)
                {
                    generatedCode = null;
                }

            }
        }

        #endregion
    }
}
