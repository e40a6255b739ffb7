/*
 * Turns table metadata and a set of options into the source text of one data-access class,
 * {Name}Data, in C# or VB.NET, for SQL Server or DB2, using either plain provider commands or
 * Enterprise Library's Database object. The constructor fixes the provider class names, the
 * parameter prefix and the schema prefix. Create then builds the whole file in one StringBuilder
 * in a fixed order: imports and namespace, class declaration, private fields, constructors, the
 * public methods chosen by the CRUD flags, the dispose code and the closing lines.
 * AppendPublicMethods writes each signature and calls an Append*Method emitter for the body; the
 * emitters share GetParameterValueExpression, GetDataTypeLength and GenerateDataReaderCode for
 * parameter values, sizes and row mapping. With the WCF layer on, the signatures are collected as
 * they are emitted and handed to WCFInterfaceGenerator afterwards. The finished text is written to
 * a file under the configured path, and UpdateUI reports each written file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using JustGenerate.Constants;
using System.Data;

namespace JustGenerate.Classes
{
    /// <summary>
    /// One instance carries the options for one entity. Every emitting method reads the option
    /// fields the constructor filled, such as connectionClass and paramPrefixSymbol, so none of
    /// them can run before construction. Create replaces generatedCode and _generatedMethods on
    /// each call, but methodSignatures is allocated once in the constructor and Create never clears
    /// it.
    /// </summary>
    public class DataAccessGenerator : IDisposable
    {
        /// <summary>
        /// Handler shape for UpdateUI. In this class the message it carries is always a generated
        /// file name.
        /// </summary>
        public delegate void UIEventHandler(UIEventArgs arg);

        /// <summary>
        /// Raised through FireUpdateUIEvent once the data-access file is written. When the WCF
        /// layer is on, it is also raised, earlier, for the interface file. Subscribers get only
        /// the file name, not the folder.
        /// </summary>
        public event DataAccessGenerator.UIEventHandler UpdateUI;
        /// <summary>
        /// GetDataTypeLength emits this value in place of a SQL Server column length of "-1", so
        /// that length never reaches a generated parameter as a negative size. DB2 lengths are left
        /// as they are.
        /// </summary>
        private const string SQL_SERVER_MAX_DATA_LENGTH = "8000";
        #region Declarations

        /// <summary>
        /// The entity name as given. Each use passes it through Helper.CapitaliseFirstChar for type
        /// and class names (Order, OrderData, IOrderData) or Helper.SetFirstCharLowercase for
        /// variables and parameters (order, orderCollection). Its own casing therefore matters only
        /// where custom methods are matched by TableName.
        /// </summary>
        string _objectName;
        /// <summary>
        /// The base of every stored procedure name. Insert, Update, Select and DeleteBy{key} are
        /// appended to its capitalised form. The plain-provider GetById command uses it as given,
        /// so table "order" with key "OrderId" gives "OrderInsert" but "orderSelectByorderId".
        /// </summary>
        string _tableName;
        /// <summary>
        /// Column metadata, in the order that parameters are added and reader columns are mapped.
        /// GetPKFromFields and GetPKDataType treat the first entry with PK set as the key and
        /// ignore any later PK entries.
        /// </summary>
        Data.Field[] _fields;
        string[] _dependentObjects;
        /// <summary>
        /// Only VERSION3_5 changes the output: AppendHeader then adds a System.Linq import.
        /// </summary>
        Enums.DotNetVersion _version;
        /// <summary>
        /// Buffer for the whole generated file. Create replaces it on each call and passes it to
        /// every Append method; Dispose drops the reference.
        /// </summary>
        StringBuilder generatedCode;
        /// <summary>
        /// Root namespace. AppendHeader emits it with ".DataAccess" appended, so "Shop" becomes
        /// namespace Shop.DataAccess.
        /// </summary>
        string _nameSpaceName;
        /// <summary>
        /// Chooses the provider class names and parameter prefix in the constructor. It also
        /// decides which parameter-collection and reader types are emitted, and which type table
        /// GetReaderGetMethod uses.
        /// </summary>
        Enums.DBVersion _dBVersion;
        /// <summary>
        /// Provider type name, set once by the constructor's switch and inserted verbatim into
        /// generated declarations. For a DBVersion other than SQLSERVER or DB2 it and its sibling
        /// names stay null, and string formatting inserts them as empty text.
        /// </summary>
        string connectionClass;
        string commandClass;
        string transactionClass;
        string sqlExceptionClass;
        string enumDataType;
        /// <summary>
        /// Flags read by AppendPublicMethods. GetById, GetAll, Add, Modify and Delete each decide
        /// whether one method is emitted; Custom decides whether the set of custom methods is
        /// emitted.
        /// </summary>
        MySqlStoredProcGenerator.Data.CRUDOptions _crudOption;
        /// <summary>
        /// When set, the generated Add, Modify, Delete and custom delete or modify bodies open a
        /// transaction after con.Open(). They commit it after the procedure call and roll it back
        /// in each catch. The read methods never open one.
        /// </summary>
        bool _useTransactions;
        /// <summary>
        /// When set, the generated class also implements I{Name}Data, VB signatures gain Implements
        /// clauses, and every emitted signature is collected in methodSignatures for the interface
        /// generator.
        /// </summary>
        bool _wcfLayer;
        /// <summary>
        /// Signature texts in the order they are emitted. The list is allocated only when _wcfLayer
        /// is set, and every Add to it is guarded by the same flag.
        /// </summary>
        List<string> methodSignatures;
        /// <summary>
        /// Custom method definitions keyed by method name. The first entry of each list supplies
        /// TableName, MethodFamily and SpName for the whole method, and the entries together supply
        /// its parameters.
        /// </summary>
        Dictionary<string, List<Data.CustomField>> _customMethods;
        /// <summary>
        /// Almost every emit step branches on this value, because keywords, statement terminators,
        /// block closers and null literals differ between C# and VB.
        /// </summary>
        Enums.Language _languageType;
        /// <summary>
        /// When set, each generated catch block logs the exception and calls
        /// CustomException.ThrowCustomException with a message naming the action. When clear, a
        /// catch holds at most the rollback line, and the generated method returns the result it
        /// had reached.
        /// </summary>
        bool _loggingException;
        private bool _disposed;
        /// <summary>
        /// Created fresh by each Create call and returned to the caller.
        /// </summary>
        private List<string> _generatedMethods;
        /// <summary>
        /// Either the schema followed by a dot, or empty text, so it can be put before any
        /// procedure name without a check. "dbo" gives "dbo.OrderInsert"; no schema gives
        /// "OrderInsert".
        /// </summary>
        private string _tableSchema;
        private string paramPrefixSymbol;
        /// <summary>
        /// Switches generated bodies to Database and DatabaseFactory. Connections then come from
        /// db.CreateConnection(), and procedures run through db.ExecuteNonQuery or
        /// db.ExecuteReader, with values listed after the procedure name instead of command
        /// parameters built one by one.
        /// </summary>
        private bool _useEntLib;
        
        #endregion

        /// <summary>
        /// Stores the options without validating them and works out the provider-specific names
        /// every emit method uses. The fields array and the custom-method dictionary are kept by
        /// reference, so changes the caller makes to them before Create show up in the output.
        /// </summary>
        public DataAccessGenerator(Enums.DBVersion dBVersion,
            string objectName,
            string tableName,
            string nameSpaceName,
            Data.Field[] fields,
            string[] dependentObjects,
            Enums.DotNetVersion version,
            MySqlStoredProcGenerator.Data.CRUDOptions crudOption,
            bool useTransactions,
            bool wcfLayer,
            Dictionary<string, List<Data.CustomField>> customMethods,
            Enums.Language languageType,
            bool loggingException,
            string tableSchema,
            bool useEntLib)
        {
            _loggingException = loggingException;
            _useTransactions = useTransactions;
            _objectName = objectName;
            _tableName = tableName;
            _fields = fields;
            _dependentObjects = dependentObjects;
            _version = version;
            _nameSpaceName = nameSpaceName;
            _dBVersion = dBVersion;
            _useEntLib = useEntLib;

            // A null or empty schema gives empty text rather than a lone dot.
            if(!string.IsNullOrEmpty(tableSchema))
            {
                _tableSchema = tableSchema + ".";
            }
            else
            {
                _tableSchema = "";
            }

            // Only SQLSERVER and DB2 have cases here; any other value leaves the provider names
            // and the prefix unset.
            switch (_dBVersion)
            {
                case Enums.DBVersion.SQLSERVER:
                    connectionClass = "SqlConnection";
                    commandClass = "SqlCommand";
                    // With Enterprise Library the generated connection is a DbConnection from
                    // db.CreateConnection(), and its BeginTransaction returns a DbTransaction. The
                    // transaction variable is therefore declared with that base type instead of
                    // the provider type.
                    if (!_useEntLib)
                    {
                        transactionClass = "SqlTransaction";
                    }
                    else
                    {
                        transactionClass = "DbTransaction";
                    }
                    // Enum type written before each parameter type in the generated
                    // GetCommandParameter calls, giving SqlDbType.<type> or DB2Type.<type>.
                    enumDataType = "SqlDbType";
                    // Exception type caught by the first generated catch block, which comes before
                    // the general Exception catch.
                    sqlExceptionClass = "SqlException";
                    paramPrefixSymbol = "@";
                    break;
                case Enums.DBVersion.DB2:
                    connectionClass = "DB2Connection";
                    commandClass = "DB2Command";
                    if (!_useEntLib)
                    {
                        transactionClass = "DB2Transaction";
                    }
                    else
                    {
                        transactionClass = "DbTransaction";
                    }
                    enumDataType = "DB2Type";
                    sqlExceptionClass = "DB2Exception";
                    // DB2 parameter names carry "p_" instead of "@".
                    paramPrefixSymbol = "p_";
                    break;
            }
            _crudOption = crudOption;
            _wcfLayer = wcfLayer;
            _customMethods = customMethods;
            // The signature list exists only for the WCF layer; AppendPublicMethods touches it
            // only when this flag is set.
            if (_wcfLayer)
            {
                methodSignatures = new List<string>();
            }
            _languageType = languageType;
            _disposed = false;
        }

        /// <summary>
        /// The finalizer runs the same Dispose, which only clears the buffer reference; none of
        /// this class's fields holds an unmanaged resource.
        /// </summary>
        ~DataAccessGenerator()
        {
            Dispose();
        }

        /// <summary>
        /// Builds the complete file text in one pass and then writes it. The order of the steps is
        /// the order of the text in the file, so an emitter cannot be moved without moving its
        /// output. Region markers bracket the private fields, constructors, public methods and
        /// dispose code, as C# #region/#endregion or VB #Region "..."/#End Region. The WCF
        /// interface is generated only after AppendPublicMethods, because that call fills
        /// methodSignatures.
        /// </summary>
        public List<string> Create()
        {
            // begin initialisation
            _generatedMethods = new List<string>();
            // Creating a new buffer on each call means a second Create starts a new file instead
            // of appending to the last one.
            generatedCode = new StringBuilder();
            AppendHeader(generatedCode);
            // The class declaration depends on the WCF flag. With it, the class also implements
            // I{Name}Data: objectName "order" gives "public class OrderData : IOrderData,
            // IDisposable" in C#, or an Implements line listing both in VB.
            if (!_wcfLayer)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    // objectName "order" gives "public class OrderData: IDisposable".
                    generatedCode.AppendFormat("\tpublic class {0}Data: IDisposable", Helper.CapitaliseFirstChar(_objectName));
                }
                else
                {
                    // VB lists interfaces on an Implements line under the class header instead of
                    // after a colon.
                    generatedCode.AppendFormat("\tPublic Class {0}Data", Helper.CapitaliseFirstChar(_objectName));
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\tImplements IDisposable");
                }
            }
            else
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendFormat("\tpublic class {0}Data : I{0}Data, IDisposable", Helper.CapitaliseFirstChar(_objectName));
                }
                else
                {
                    generatedCode.AppendFormat("\tPublic Class {0}Data", Helper.CapitaliseFirstChar(_objectName));
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\tImplements I{0}Data, IDisposable", Helper.CapitaliseFirstChar(_objectName));
                    generatedCode.AppendLine();
                }
            }
            generatedCode.AppendLine();
            // The C# declaration line ends without a brace, so the class body's brace opens here;
            // VB needs none.
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t{");
                generatedCode.AppendLine("\t\t#region Private Fields");
            }
            else
            {
                // VB region names are quoted strings, unlike C#.
                generatedCode.AppendLine("\t\t#Region \"Private Fields\"");
            }
            // Emits the _IsDisposed flag that the C# Dispose(bool) checks; nothing is emitted for
            // VB.
            AppendPrivateFields(generatedCode);
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#endregion");
            }
            else
            {
                generatedCode.AppendLine("\t\t#End Region");
            }
            generatedCode.AppendLine();

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#region Constructors");
            }
            else
            {
                generatedCode.AppendLine("\t\t#Region \"Constructors\"");
            }
            // An empty parameterless constructor, plus a finalizer in C#.
            AppendConstructors(generatedCode);
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#endregion");
            }
            else
            {
                generatedCode.AppendLine("\t\t#End Region");
            }
            generatedCode.AppendLine();

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#region Public Methods");
            }
            else
            {
                generatedCode.AppendLine("\t\t#Region \"Public Methods\"");
            }
            // Emits every method the CRUD flags select and, with the WCF layer on, fills
            // methodSignatures along the way.
            AppendPublicMethods(generatedCode);
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#endregion");
            }
            else
            {
                generatedCode.AppendLine("\t\t#End Region");
            }

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#region IDisposable Implementation");
            }
            else
            {
                generatedCode.AppendLine("\t\t#Region \"IDisposable Implementation\"");
            }

            // The dispose members. In C# they depend on the _IsDisposed field emitted in the
            // private-fields region.
            GenerateDisposableMethod(generatedCode);

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t#endregion");
            }
            else
            {
                generatedCode.AppendLine("\t\t#End Region");
            }

            // Closes the class and then the namespace that AppendHeader opened.
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t}");
                generatedCode.AppendLine("}");
            }
            else
            {
                generatedCode.AppendLine("\tEnd Class");
                // VB closes with End Class and End Namespace instead of braces.
                generatedCode.AppendLine("End Namespace");
            }

            // Needs methodSignatures already filled by AppendPublicMethods. The reported file name
            // is always built with ".cs", whatever the chosen language.
            if (_wcfLayer)
            {
                // The interface generator receives the entity name with its first character
                // lowercased, the collected signatures as an array, the namespace and the
                // language.
                WCFInterfaceGenerator interfaceGen = new WCFInterfaceGenerator(Helper.SetFirstCharLowercase(_objectName), methodSignatures.ToArray(), _nameSpaceName, _languageType);
                interfaceGen.Create();
                FireUpdateUIEvent("I" + Helper.CapitaliseFirstChar(_objectName) + "Data.cs");
            }

            // The file is written only after the whole text is built, so an exception while
            // building leaves any earlier file at the target path untouched.
            WriteGeneratedCode(generatedCode);
            return _generatedMethods;
        }

        /// <summary>
        /// Emits the disposal members. In C#, a public Dispose() calls Dispose(true) and suppresses
        /// finalization, and a protected virtual Dispose(bool) returns at once when _IsDisposed is
        /// set and otherwise sets it. In VB, a Finalize override calls Dispose(), and a public
        /// Dispose implementing IDisposable.Dispose uses a Static local so that it runs once. The
        /// shared lines between the branches close whichever member the first branch left open.
        /// </summary>
        private void GenerateDisposableMethod(StringBuilder generatedCode)
        {
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\tpublic void Dispose()");
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t\tDispose(true);");
                generatedCode.AppendLine("\t\t\tGC.SuppressFinalize(this);");
                generatedCode.AppendLine("\t\t}");
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\tprotected virtual void Dispose(bool IsDisposing)");
                generatedCode.AppendLine("\t\t{");
                // The emitted guard turns every call after the first into a no-op.
                generatedCode.AppendLine("\t\t\tif (_IsDisposed)");
                generatedCode.AppendLine("\t\t\t\treturn;");
                generatedCode.AppendLine("\t\t\t_IsDisposed = true;");
            }
            else
            {
                generatedCode.AppendLine("\t\tProtected Overrides Sub Finalize()");
                generatedCode.AppendLine("\t\t\tDispose()");
            }
            generatedCode.AppendLine();
            // Closes Dispose(bool) in C#, or Finalize in VB.
            if (_languageType == Enums.Language.CSharp)
            { 
                generatedCode.AppendLine("\t\t}"); 
            }
            else
            {
                generatedCode.AppendLine("\t\tEnd Sub");
            }

            // A VB Static local keeps its value across calls on the same instance, so done_before
            // makes every call after the first exit at once.
            if (_languageType == Enums.Language.VisualBasic)
            {
                generatedCode.AppendLine("\t\tPublic Sub Dispose() Implements System.IDisposable.Dispose");
                generatedCode.AppendLine("\t\t\tStatic done_before As Boolean = False");
                generatedCode.AppendLine("\t\t\tIf done_before Then Exit Sub");
                generatedCode.AppendLine("\t\t\t done_before = True");
            }
            generatedCode.AppendLine();
            if (_languageType == Enums.Language.VisualBasic)
            {
                generatedCode.AppendLine("\t\tEnd Sub");
            }
        }

        /// <summary>
        /// Emits an empty constructor and, in C#, a finalizer that calls Dispose(false) through the
        /// generated guard. VB gets only Sub New; its Finalize comes from GenerateDisposableMethod.
        /// </summary>
        private void AppendConstructors(StringBuilder generatedCode)
        {
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("\t\tpublic {0}Data()", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t}");
                generatedCode.AppendLine();
                // The generated finalizer passes false, the standard way for Dispose(bool) to tell
                // a finalizer call from an explicit Dispose call.
                generatedCode.AppendFormat("\t\t~{0}Data()", Helper.CapitaliseFirstChar(_objectName));
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t{");
                generatedCode.AppendLine("\t\t\tDispose(false);");
                generatedCode.AppendLine("\t\t}");
            }
            else
            {
                generatedCode.AppendLine("\t\tPublic Sub New()");
                generatedCode.AppendLine("\t\tEnd Sub");
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Emits the import block and opens the namespace. The import keyword and the line
        /// terminator are chosen once, so each line is built the same way for both languages:
        /// "using System.Data;" in C# and "Imports System.Data" in VB.
        /// </summary>
        private void AppendHeader(StringBuilder generatedCode)
        {
            var importWord = _languageType == Enums.Language.CSharp ? "using" : "Imports";
            var commandSplitter = _languageType == Enums.Language.CSharp ? ";" : "";
            generatedCode.AppendLine(importWord + " System" + commandSplitter);
            generatedCode.AppendLine(importWord + " System.Data" + commandSplitter);
            generatedCode.AppendLine(importWord + " System.Collections.Generic" + commandSplitter);
            // System.Linq is imported only for VERSION3_5.
            if (_version == Enums.DotNetVersion.VERSION3_5)
            {
                generatedCode.AppendLine(importWord + " System.Linq" + commandSplitter);
            }
            generatedCode.AppendLine(importWord + " System.Text" + commandSplitter);

            // Enterprise Library output imports System.Data.Common for DbConnection and
            // DbTransaction, the provider namespace, and the library's Data and ExceptionHandling
            // namespaces.
            if (_useEntLib)
            {
                generatedCode.AppendLine(importWord + " System.Data.Common" + commandSplitter);
                if(_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    generatedCode.AppendLine(importWord + " System.Data.SqlClient" + commandSplitter);  
                }
                if(_dBVersion == Enums.DBVersion.DB2)
                {
                    generatedCode.AppendLine(importWord + " IBM.Data.DB2" + commandSplitter);
                }
                generatedCode.AppendLine(importWord + " Microsoft.Practices.EnterpriseLibrary.Data" + commandSplitter);
                generatedCode.AppendLine(importWord + " Microsoft.Practices.EnterpriseLibrary.ExceptionHandling" + commandSplitter);
            }
            else
            {
                // Plain provider output imports the provider namespace together with its types
                // namespace, SqlTypes or DB2Types.
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    generatedCode.AppendLine(importWord + " System.Data.SqlClient" + commandSplitter);
                    generatedCode.AppendLine(importWord + " System.Data.SqlTypes" + commandSplitter);
                }
                else if (_dBVersion == Enums.DBVersion.DB2)
                {
                    generatedCode.AppendLine(importWord + " IBM.Data.DB2" + commandSplitter);
                    generatedCode.AppendLine(importWord + " IBM.Data.DB2Types" + commandSplitter);
                }
            }
            // System.Configuration is imported in every variant.
            generatedCode.AppendLine(importWord + " System.Configuration" + commandSplitter);
            generatedCode.AppendLine();
            // C# opens the namespace with a brace that Create closes at the end of the file; in
            // VB, Create closes it with End Namespace.
            if (_languageType == Enums.Language.CSharp)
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
        /// Emits the public methods in a fixed order: GetById, GetAll, the custom methods, Add,
        /// Modify, Delete. Each follows the same steps: build the signature text for the language,
        /// add it to methodSignatures when the WCF layer is on, and write it with an access prefix
        /// plus, for VB under WCF, an Implements clause. It then opens the body, calls the matching
        /// Append*Method emitter and closes the body.
        /// </summary>
        private void AppendPublicMethods(StringBuilder generatedCode)
        {
            // GetPKFromFields gives null when no field is marked PK. GetById and Delete test this
            // name and are skipped in that case, while Add and Modify are still emitted.
            string pkParamName = Helper.SetFirstCharLowercase(GetPKFromFields());
            // Provider type member for the key parameter in GetById and Delete. With no key field,
            // the unknown-type marker from GetPKDataType is passed in here.
            string pkSqlDataType = Helper.GetSqlDbTypeFromSqlType(_dBVersion, GetPKDataType());

            string methodSig = null;
            string signatureInterfaceImplementation = null;
            // C# signature texts carry no indentation or modifier, so "\t\tpublic " is added when
            // they are written. VB texts already start with tabs and have no modifier, so they are
            // Public by VB's default for class members.
            string declarationLinkName = _languageType == Enums.Language.CSharp ? "\t\tpublic " : "";

            // GetById needs a key, so it is skipped when no field is marked PK. objectName
            // "customer" with key "CustomerId" gives "Customer GetCustomer(<type> customerId)" in
            // C#, where <type> comes from Helper.ResolveDbVersionDataType.
            if (_crudOption.GetById && !(string.IsNullOrEmpty(pkParamName)))
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    methodSig = string.Format("{0} Get{0}({2} {1})", Helper.CapitaliseFirstChar(_objectName), pkParamName, 
                        Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                }
                else // vb.net
                {
                    methodSig = string.Format("\t\tFunction Get{0}(ByVal {1} As {2}) As {0}", 
                        Helper.CapitaliseFirstChar(_objectName), pkParamName,
                        Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                }
                // The interface list receives the signature before any Implements clause is added,
                // so it holds only the bare declaration.
                if (_wcfLayer)
                {
                    methodSignatures.Add(methodSig);
                }
                // In VB under WCF the clause names the interface member, e.g. " Implements
                // ICustomerData.GetCustomer". GetAll builds the same member name; its signature
                // differs only in its parameters.
                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data.Get" + Helper.CapitaliseFirstChar(_objectName) : "";
                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                }
                AppendGetByIdMethod(generatedCode, pkParamName, pkSqlDataType);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }

            // GetAll takes no parameters and returns a list of the entity, e.g. "List<Customer>
            // GetCustomer()", and it does not need a key field.
            if (_crudOption.GetAll)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    methodSig = string.Format("List<{0}> Get{0}()", Helper.CapitaliseFirstChar(_objectName), pkParamName);
                }
                else
                {
                    methodSig = string.Format("\t\tFunction Get{0}() As List(Of {0})", Helper.CapitaliseFirstChar(_objectName), pkParamName);
                }
                if (_wcfLayer)
                {
                    methodSignatures.Add(methodSig);
                }
                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data.Get" + Helper.CapitaliseFirstChar(_objectName) : "";
                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                }
                AppendGetAllMethod(generatedCode);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }
            // Custom functionality
            if (_crudOption.Custom)
            {
                // Every custom method is visited, but only lists whose first entry's TableName
                // equals _objectName exactly (a case-sensitive compare) produce code here. An
                // empty list would make Value[0] throw.
                foreach (KeyValuePair<string, List<Data.CustomField>> parentKVP in _customMethods)
                {
                    if (parentKVP.Value[0].TableName == _objectName)
                    {
                        string paramString = null;
                        List<string> paramDefinition = new List<string>();
                        // Parameters come from entries marked IsCustom, plus every entry whose own
                        // MethodFamily is UPDATE. An UPDATE method with a custom Status entry and
                        // a non-custom UPDATE entry Name gets "<type> status, <type> name" in C#,
                        // each name with its first character lowercased.
                        foreach (Data.CustomField param in parentKVP.Value)
                        {
                            if(param.IsCustom || param.MethodFamily == Enums.MethodType.UPDATE)
                            {
                                if(_languageType == Enums.Language.CSharp)
                                { 
                                    paramDefinition.Add(string.Format("{0} {1}", Helper.ResolveDbVersionDataType(param.DBDataType, _dBVersion, Enums.Language.CSharp), Helper.SetFirstCharLowercase(param.Name)));
                                }
                                else
                                {
                                    paramDefinition.Add(string.Format("ByVal {0} as {1}", Helper.SetFirstCharLowercase(param.Name), Helper.ResolveDbVersionDataType(param.DBDataType, _dBVersion, Enums.Language.VisualBasic)));
                                }
                            }
                        }
                        // Joined with ", "; when no entry qualifies, the method has an empty
                        // parameter list.
                        paramString = string.Join(", ", paramDefinition.ToArray());
                        // The first entry's MethodFamily decides the kind of method. A family
                        // other than SELECT, UPDATE or DELETE emits nothing.
                        switch (parentKVP.Value[0].MethodFamily)
                        {
                            case Enums.MethodType.SELECT:
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    // SELECT methods return a list of the entity and are named
                                    // after the capitalised key: key "byStatus" gives "List<Order>
                                    // ByStatus(<type> status)".
                                    methodSig = string.Format("List<{0}> {1}({2})", Helper.CapitaliseFirstChar(_objectName), Helper.CapitaliseFirstChar(parentKVP.Key), paramString);
                                }
                                else // VB.NET
                                {
                                    methodSig = string.Format("\t\tFunction {1}({2}) As List(Of {0})", Helper.CapitaliseFirstChar(_objectName), Helper.CapitaliseFirstChar(parentKVP.Key), paramString);
                                }
                                if (_wcfLayer)
                                {
                                    methodSignatures.Add(methodSig);
                                }
                                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data." + Helper.CapitaliseFirstChar(parentKVP.Key) : "";
                                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                }
                                // Passes the whole entry list; the emitter itself decides which
                                // entries become command parameters.
                                AppendCustomGetMethod(generatedCode, parentKVP.Value);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t}");
                                }
                                else
                                {
                                    generatedCode.AppendLine("\t\tEnd Function");
                                }
                                break;

                            case Enums.MethodType.UPDATE:
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    // UPDATE methods return bool and take the joined parameters,
                                    // e.g. "bool SetStatus(<type> status)".
                                    methodSig = string.Format("bool {2}({0})", paramString, Helper.SetFirstCharLowercase(_objectName), Helper.CapitaliseFirstChar(parentKVP.Key));
                                }
                                else // VB.NET
                                {
                                    methodSig = string.Format("\t\tFunction {2}({0}) As Boolean", paramString, Helper.SetFirstCharLowercase(_objectName), Helper.CapitaliseFirstChar(parentKVP.Key));
                                }
                                if (_wcfLayer)
                                {
                                    methodSignatures.Add(methodSig);
                                }
                                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data." + Helper.CapitaliseFirstChar(parentKVP.Key) : "";
                                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                }
                                // The body binds every entry of the list as a parameter, each with
                                // a size.
                                AppendCustomModifyMethod(generatedCode, pkParamName, parentKVP.Value);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t}");
                                }
                                else
                                {
                                    generatedCode.AppendLine("\t\tEnd Function");
                                }
                                break;

                            case Enums.MethodType.DELETE:
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    // DELETE methods return bool and take only the joined
                                    // parameters, not the key.
                                    methodSig = string.Format("bool {0}({1})", Helper.CapitaliseFirstChar(parentKVP.Key), paramString, Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                                }
                                else // VB.NET
                                {
                                    methodSig = string.Format("\t\tFunction {0}({1}) As Boolean", Helper.CapitaliseFirstChar(parentKVP.Key), paramString, Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                                }
                                if (_wcfLayer)
                                {
                                    methodSignatures.Add(methodSig);
                                }
                                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data." + Helper.CapitaliseFirstChar(parentKVP.Key) : "";
                                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t{");
                                }
                                // The body binds only the IsCustom entries as command parameters.
                                AppendCustomDeleteMethod(generatedCode, pkParamName, pkSqlDataType, parentKVP.Value);
                                if (_languageType == Enums.Language.CSharp)
                                {
                                    generatedCode.AppendLine("\t\t}");
                                }
                                else
                                {
                                    generatedCode.AppendLine("\t\tEnd Function");
                                }
                                break;
                        }

                    }
                }
            }
            // CUD functionality
            if (_crudOption.Add)
            {
                // Add takes the entity as its only argument and returns the key the insert
                // produced: int? in C# and Integer in VB, e.g. "int? AddOrder(Order order)".
                if (_languageType == Enums.Language.CSharp)
                {
                    methodSig = string.Format("int? Add{0}({0} {1})", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName)));
                }
                else
                {
                    methodSig = string.Format("\t\tFunction Add{0}(ByVal {1} As {0}) As Integer", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName)));
                }
                if (_wcfLayer)
                {
                    methodSignatures.Add(methodSig);
                }
                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data.Add" + Helper.CapitaliseFirstChar(_objectName) : "";
                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                }
                // Passing the lowercased key name lets the body find the key field with a
                // case-insensitive compare and bind it as InputOutput.
                AppendAddMethod(generatedCode, pkParamName);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }
            // Modify takes the whole entity and returns bool, e.g. "bool ModifyOrder(Order
            // order)".
            if (_crudOption.Modify)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    methodSig = string.Format("bool Modify{0}({0} {1})", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName)));
                }
                else
                {
                    methodSig = string.Format("\t\tFunction Modify{0}(ByVal {1} As {0}) As Boolean", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName)));
                }
                if (_wcfLayer)
                {
                    methodSignatures.Add(methodSig);
                }
                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data.Modify" + Helper.CapitaliseFirstChar(_objectName) : "";
                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                }
                AppendModifyMethod(generatedCode, pkParamName);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }
            // Delete needs a key, so it is skipped when no field is marked PK. It takes only the
            // key value, e.g. "bool DeleteOrder(<type> orderId)".
            if (_crudOption.Delete && !string.IsNullOrEmpty(pkParamName))
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    methodSig = string.Format("bool Delete{0}({2} {1})", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(pkParamName), Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                }
                else
                {
                    methodSig = string.Format("\t\tFunction Delete{0}(ByVal {1} As {2}) As Boolean", Helper.CapitaliseFirstChar(_objectName), Helper.SetFirstCharLowercase(pkParamName), Helper.ResolveDbVersionDataType(GetPKDataType(), _dBVersion, _languageType));
                }
                if (_wcfLayer)
                {
                    methodSignatures.Add(methodSig);
                }
                signatureInterfaceImplementation = _languageType == Enums.Language.VisualBasic && _wcfLayer ? " Implements I" + Helper.CapitaliseFirstChar(_objectName) + "Data.Delete" + Helper.CapitaliseFirstChar(_objectName) : "";
                generatedCode.AppendLine(declarationLinkName + methodSig + signatureInterfaceImplementation);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t{");
                }
                AppendDeleteMethod(generatedCode, pkParamName, pkSqlDataType);
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t}");
                }
                else
                {
                    generatedCode.AppendLine("\t\tEnd Function");
                }
            }
        }

        /// <summary>
        /// Emits the body of a custom DELETE method: a false result flag, a connection, an optional
        /// transaction, and the procedure named by the first entry's SpName with the schema prefix.
        /// Then come one input parameter per IsCustom entry with no size, the non-query call,
        /// result = true, the commit and two catch blocks. The generated method returns true only
        /// when execution reached the line that sets result.
        /// </summary>
        private void AppendCustomDeleteMethod(StringBuilder generatedCode, 
            string pkParamValueName, 
            string pkDataType,
            List<Data.CustomField> customField)
        {
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                // The result starts false, so a caught exception before the assignment leaves the
                // method returning false.
                generatedCode.AppendLine("\t\t\tbool result = false;");
                if (!_useEntLib)
                {
                    // Helper.ConnectionString is emitted as text and is resolved where the
                    // generated code is compiled.
                    generatedCode.AppendFormat("\t\t\tusing ({0} con = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    // With no argument, DatabaseFactory.CreateDatabase() gives the configured
                    // default database, and the connection comes from it.
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\tcon.Open();");
            }
            else
            {
                generatedCode.AppendLine("\t\t\tDim result As Boolean = false");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tcon.Open()");
            }
            // The transaction opens right after con.Open(). The Enterprise Library variant emits
            // the using line, its brace and a try line here. The plain variant emits only the
            // using line, and both then add one more brace.
            if (_useTransactions)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                    }
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                    }
                }
            }
            // Only the plain provider variant builds a command and a parameter collection;
            // Enterprise Library passes the values straight to ExecuteNonQuery.
            if (!_useEntLib)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    // Schema "dbo", SpName "OrderPurge" and transactions on give new
                    // SqlCommand("dbo.OrderPurge", con , transaction). Passing the transaction is
                    // needed because the provider rejects a command on a connection with an open
                    // local transaction unless the command is enlisted in it.
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{1}\", con {2});", commandClass, _tableSchema + customField[0].SpName, (_useTransactions ? ", transaction" : ""));
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\ttry");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{1}\", con {2})", commandClass, _tableSchema + customField[0].SpName, (_useTransactions ? ", transaction" : ""));
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tTry");
                }
                // The collection is declared with the provider's concrete type, matching
                // commandClass, so that its Add calls can be emitted without a cast.
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                else if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
            }

            if (_languageType == Enums.Language.CSharp)
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");

                    // Go Through custom params
                    foreach (Data.CustomField cusParam in customField)
                    {
                        // Only IsCustom entries become parameters, each as
                        // GetCommandParameter(name, type, size, value, direction) with size null.
                        // A custom Status entry gives "@Status", SqlDbType.<type>, null, status,
                        // ParameterDirection.Input on SQL Server; the value is wrapped by
                        // GetParameterValueExpression when the entry is nullable.
                        if (cusParam.IsCustom)
                        {
                            generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}));"
                                , paramPrefixSymbol + cusParam.Name
                                , enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType)
                                , "null"
                                , GetParameterValueExpression(cusParam.DBDataType,
                                    Helper.SetFirstCharLowercase(cusParam.Name),
                                    cusParam.Nullable)
                                , "ParameterDirection.Input");
                            generatedCode.AppendLine();
                        }
                    }
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery();");
                }
                else
                {
                    // Enterprise Library receives the IsCustom entry names as written, after the
                    // procedure name. The values are matched to the procedure's parameters by
                    // position, so the entries have to be in the procedure's parameter order.
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            names.Add(cusParam.Name);
                        }
                    }
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1});", _tableSchema + customField[0].SpName,string.Join(", ",names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                // Reached only when the procedure call returned without throwing.
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true;");

                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                // The provider exception is caught before the general Exception, because C#
                // rejects a catch clause that follows a catch for one of its base types.
                generatedCode.AppendFormat("\t\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t{");
                // With logging on, the catch logs the exception and passes a fixed "problem
                // deleting" message to CustomException.ThrowCustomException; with transactions on,
                // the rollback line follows.
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                // Closes the transaction's using block before the connection's own closing brace.
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t}");
                }
                generatedCode.AppendLine("\t\t\t}");

                // The return sits after the connection's using block, so the connection is
                // disposed before the result is returned.
                generatedCode.AppendFormat("\t\t\treturn result;");
                generatedCode.AppendLine();
            }
            else
            {
                
                // VB branch: the same steps, with Try/Catch/End Try and Using/End Using lines in
                // place of braces and "Nothing" as the size literal.
                if (!_useEntLib)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = new Helper()");
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            if (_languageType == Enums.Language.CSharp)
                            {
                                generatedCode.AppendFormat("\t\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                                    paramPrefixSymbol + cusParam.Name,
                                    enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                                    "null",
                                    GetParameterValueExpression(cusParam.DBDataType,
                                        Helper.SetFirstCharLowercase(cusParam.Name),
                                        cusParam.Nullable), "ParameterDirection.Input");
                            }
                            else
                            {
                                generatedCode.AppendFormat("\t\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                                    paramPrefixSymbol + cusParam.Name,
                                    enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                                    "Nothing",
                                    GetParameterValueExpression(cusParam.DBDataType,
                                        Helper.SetFirstCharLowercase(cusParam.Name),
                                        cusParam.Nullable), "ParameterDirection.Input");
                            }
                            generatedCode.AppendLine();
                        }
                    }
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery()");
                }
                else
                {
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            names.Add(cusParam.Name);
                        }
                    }
                    // The VB Enterprise Library variant uses the same positional value list as the
                    // C# one, without the semicolon.
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1})", _tableSchema + customField[0].SpName, string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit()");
                }
                // In VB each Catch line ends the block before it, so no closing lines are emitted
                // between the catches.
                generatedCode.AppendFormat("\t\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tCatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tEnd Try");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\tEnd Using");
                }
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\treturn result");
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Emits the body of a custom UPDATE method in the same layout as the custom delete. In the
        /// plain provider variant, every entry of the list becomes a parameter, not only the
        /// IsCustom ones, and each gets a size from GetDataTypeLength. In the Enterprise Library
        /// variant, the C# output passes every entry name, while the VB output passes only the
        /// IsCustom ones.
        /// </summary>
        private void AppendCustomModifyMethod(StringBuilder generatedCode,
            string pkParamValueName,
            List<Data.CustomField> customField)
        {
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t\tbool result = false;");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\t\tcon.Open();");
            }
            else
            {
                generatedCode.AppendLine("\t\t\tDim result As Boolean = false");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\tcon.Open()");
            }
            if (_useTransactions)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                    }
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                        generatedCode.AppendLine("\t\t\t\t\tTry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                    }
                }
            }
            if (!_useEntLib)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{1}\", con {2});", commandClass, _tableSchema + customField[0].SpName, (_useTransactions ? ", transaction" : ""));
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\ttry");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = new {0}(\"{1}\", con {2})", commandClass, _tableSchema + customField[0].SpName, (_useTransactions ? ", transaction" : ""));
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tTry");
                }
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
                // The semicolon is added only for C#; the same pattern recurs wherever one line of
                // text serves both languages.
                generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure" + (_languageType == Enums.Language.CSharp ? ";" : ""));
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = new Helper()");
                }
                // Every entry is bound here, each with a size from GetDataTypeLength. On SQL
                // Server a length of "-1" becomes SQL_SERVER_MAX_DATA_LENGTH, "50" stays 50, and
                // an empty length becomes null (Nothing in VB).
                foreach (Data.CustomField cusParam in customField)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + cusParam.Name,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                            GetDataTypeLength(cusParam.length, cusParam.DBDataType),
                            GetParameterValueExpression(cusParam.DBDataType,
                                Helper.SetFirstCharLowercase(cusParam.Name),
                                cusParam.Nullable), "ParameterDirection.Input");
                    }
                    else
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + cusParam.Name,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                            GetDataTypeLength(cusParam.length, cusParam.DBDataType),
                            GetParameterValueExpression(cusParam.DBDataType,
                                Helper.SetFirstCharLowercase(cusParam.Name),
                                cusParam.Nullable), "ParameterDirection.Input");
                    }
                    generatedCode.AppendLine();
                }
            }
            if (_languageType == Enums.Language.CSharp)
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                            names.Add(cusParam.Name);
                    }
                    // The C# Enterprise Library call passes every entry name as a positional
                    // value, in list order.
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1});", _tableSchema + customField[0].SpName, string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery();");
                }
                // The commit is emitted before result = true, so result stays false if the commit
                // throws.
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit();");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true;");
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t}");
                }
                // Closes the connection's using block.
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendFormat("\t\t\treturn result;");
                generatedCode.AppendLine();
            }
            else
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            names.Add(cusParam.Name);
                        }
                    }
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1})", _tableSchema + customField[0].SpName, string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery()");
                }
                    
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit()");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true");
                generatedCode.AppendFormat("\t\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tcatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tEnd Try");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\tEnd Using");
                }
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\treturn result");
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Emits the body of a custom SELECT method. The list starts as null and is created only
        /// once a reader is obtained; then one new entity per row is filled by
        /// GenerateDataReaderCode and added. The generated method therefore returns an empty list
        /// for no rows and null when an exception is caught before the list exists. No transaction
        /// is used.
        /// </summary>
        private void AppendCustomGetMethod(StringBuilder generatedCode, 
            List<Data.CustomField> customField)
        {
            // The entity name with its first character lowercased names both the row variable and
            // the list: "Order" gives order and orderCollection.
            string collectionName = Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName));
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("\t\t\tList<{0}> {1}Collection = null;", objectName, Helper.SetFirstCharLowercase(collectionName));
            }
            else
            {
                generatedCode.AppendFormat("\t\t\tDim {1}Collection As List(Of {0}) = Nothing", objectName, Helper.SetFirstCharLowercase(collectionName));
            }
            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con  = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\ttry");
                generatedCode.AppendLine("\t\t\t\t{");
                // The plain provider variant builds the command inside the try, so a failure while
                // creating it reaches the generated catch blocks.
                if (!_useEntLib)
                {
                    // The select command is not bound to a transaction; read methods never open
                    // one.
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{1}\", con);", commandClass, _tableSchema + customField[0].SpName);
                    generatedCode.AppendLine();
                }
                // The connection is also opened inside the try, so an open failure is caught as
                // well.
                generatedCode.AppendLine("\t\t\t\t\tcon.Open();");
            }
            else
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\tTry");
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{1}\", con)", commandClass, _tableSchema + customField[0].SpName);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\tTry");
                }
                    
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\tcon.Open()");
            }
            if (!_useEntLib)
            {
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                }
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = New Helper()");
                }
                // Go Through custom params
                foreach (Data.CustomField cusParam in customField)
                {
                    // Only IsCustom entries are bound, with size null (Nothing in VB) and
                    // direction Input.
                    if (cusParam.IsCustom)
                    {
                        if (_languageType == Enums.Language.CSharp)
                        {
                            generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                        paramPrefixSymbol + cusParam.Name,
                        enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                        "null",
                        GetParameterValueExpression(cusParam.DBDataType,
                            Helper.SetFirstCharLowercase(cusParam.Name),
                            cusParam.Nullable), "ParameterDirection.Input");
                        }
                        else
                        {
                            generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                        paramPrefixSymbol + cusParam.Name,
                        enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, cusParam.DBDataType),
                        "Nothing",
                        GetParameterValueExpression(cusParam.DBDataType,
                            Helper.SetFirstCharLowercase(cusParam.Name),
                            cusParam.Nullable), "ParameterDirection.Input");
                        }
                        generatedCode.AppendLine();
                    }
                }
            }
            if (_languageType == Enums.Language.CSharp)
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            names.Add(cusParam.Name);
                        }
                    }
                    // Enterprise Library runs the procedure itself, with the IsCustom entry names
                    // as positional values, and returns an IDataReader.
                    generatedCode.AppendFormat("\t\t\t\t\tusing(IDataReader reader = db.ExecuteReader(\"{0}\",{1}))",  _tableSchema + customField[0].SpName,string.Join(", ",names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        // The using line and its opening brace are emitted together on one line.
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "SqlDataReader", "{");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "DB2DataReader", "{");
                    }
                }
                generatedCode.AppendLine();
                // The list is created inside this check, so it exists only once a reader was
                // returned.
                generatedCode.AppendLine("\t\t\t\t\tif (reader != null)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                generatedCode.AppendFormat("\t\t\t\t\t\t{0}Collection = new List<{1}>();", collectionName, objectName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\twhile(reader.Read())");
                generatedCode.AppendLine("\t\t\t\t\t\t{");
                // One new entity per row, so each list element is a separate object.
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{1} {0} = new {1}();", collectionName, objectName);
                generatedCode.AppendLine();
                // Maps every column in _fields by name, not just the columns the custom procedure
                // returns, so its result set has to contain all of them. GetOrdinal throws for a
                // name the reader lacks, and the generated catch blocks handle that exception.
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}Collection.Add({0});", collectionName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t}");
                // These catches belong to the try opened just inside the connection's using block,
                // so the connection is still disposed when an exception is caught.
                generatedCode.AppendFormat("\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t}");
                // Returned after the connection's using block has ended.
                generatedCode.AppendFormat("\t\t\treturn {0}Collection;", collectionName, objectName);
                generatedCode.AppendLine();
            }
            else
            {
                // VB branch: the same structure, with Using/End Using, If/End If and While/End
                // While.
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.CustomField cusParam in customField)
                    {
                        if (cusParam.IsCustom)
                        {
                            names.Add(cusParam.Name);
                        }
                    }
                    generatedCode.AppendFormat("\t\t\t\t\tUsing reader As IDataReader = db.ExecuteReader(\"{0}\",{1})", _tableSchema + customField[0].SpName, string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t");
                }
                else
                {
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "SqlDataReader");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "DB2DataReader");
                    }
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\tIf (reader IsNot Nothing) Then");
                generatedCode.AppendFormat("\t\t\t\t\t\t{0}Collection = New List(Of {1})()", collectionName, objectName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\tWhile(reader.Read())");
                generatedCode.AppendFormat("\t\t\t\t\t\tDim {0} As {1} = New {1}()", collectionName, objectName);
                generatedCode.AppendLine();
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}Collection.Add({0})", collectionName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\tEnd While");
                generatedCode.AppendLine("\t\t\t\t\tEnd If");
                generatedCode.AppendLine("\t\t\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\tCatch ex As Exception ");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\tEnd Try");
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\treturn {0}Collection", collectionName, objectName);
                generatedCode.AppendLine();
            }
        }

        private void AppendModifyMethod(StringBuilder generatedCode, string pkParamValueName)
        {
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t\tbool result = false;");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con  = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\tcon.Open();");
            }
            else
            {
                generatedCode.AppendLine("\t\t\tDim result As Boolean = false");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tcon.Open()");
            }
            
            
            // Both C# variants open the transaction's using block with its own brace here. The
            // Enterprise Library variant also opens the try now, while the plain variant opens its
            // try after the command is created.
            if (_useTransactions)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                        generatedCode.AppendLine("\t\t\t\t\t{");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                    }
                }
                else
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing transaction As " + transactionClass + " = con.BeginTransaction()");
                        generatedCode.AppendLine("\t\t\t\t\tTry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                    }
                }
            }
            // Only the plain provider variant creates a command and binds parameters; the
            // Enterprise Library variant supplies the values in its ExecuteNonQuery call.
            if (!_useEntLib)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    // Schema "dbo", table "order" and transactions off give new
                    // SqlCommand("dbo.OrderUpdate", con ).
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{3}{1}Update\", con {2});", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\ttry");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = new {0}(\"{3}{1}Update\", con {2})", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tTry");
                }
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                else if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
                generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure" + (_languageType == Enums.Language.CSharp ? ";" : ""));
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = new Helper()");
                }
                // Parameter names use the field names as stored, and values use the entity's
                // property of the capitalised name. A nullable field's value is wrapped so that a
                // null property is sent as the provider null value from Helper.GetSqlNullValue.
                foreach (Data.Field field in _fields)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + field.Name,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, field.DBDataType),
                            GetDataTypeLength(field.length, field.DBDataType),
                            GetParameterValueExpression(field.DBDataType,
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                field.Nullable), "ParameterDirection.Input");
                    }
                    else
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + field.Name,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, field.DBDataType),
                            GetDataTypeLength(field.length, field.DBDataType),
                            GetParameterValueExpression(field.DBDataType,
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                field.Nullable), "ParameterDirection.Input");
                    }
                    generatedCode.AppendLine();
                }
            }

            if (_languageType == Enums.Language.CSharp)
            {
                // Enterprise Library receives the entity's property values by position, in _fields
                // order, so that order has to match the Update procedure's parameter order.
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.Field field in _fields)
                    {
                        names.Add(Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name));
                    }
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1});", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Update", string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery();");
                }
                // The commit comes before result = true, so result stays false if the commit
                // throws.
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit();");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true;");
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t}");
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendFormat("\t\t\treturn result;");
                generatedCode.AppendLine();
            }
            else
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.Field field in _fields)
                    {
                        names.Add(Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name));
                    }
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1})", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Update", string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery()");
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit()");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true");
                generatedCode.AppendFormat("\t\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tcatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem updating {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tEnd Try");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\tEnd Using");
                }
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\treturn result");
                generatedCode.AppendLine();
            }
        }

        private void AppendAddMethod(StringBuilder generatedCode, string pkParamValueName)
        {
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con  = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                // Add declares no result flag; its result is the entity's key property.
                generatedCode.AppendLine("\t\t\t\tcon.Open();");
            }
            else
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tcon.Open()");
            }

            if (_useTransactions)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                    }
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                        generatedCode.AppendLine("\t\t\t\t\tTry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                    }

                }
            }
            // Holds the key read-back line. It stays empty in the Enterprise Library variant and
            // when no field matches the key, and the empty text is still appended as a blank line.
            string modificationText = "";
            if (!_useEntLib)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    // Schema "dbo" and table "order" give "dbo.OrderInsert"; with transactions on,
                    // ", transaction" is added to the constructor arguments.
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{3}{1}Insert\", con {2});", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\ttry");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{3}{1}Insert\", con {2})", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tTry");
                }
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                else if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = New Helper()");
                }
                foreach (Data.Field field in _fields)
                {
                    // The key is found with a case-insensitive compare because pkParamValueName
                    // has a lowercased first character: "orderId" matches a field "OrderId". The
                    // null-or-empty test keeps a table without a key from matching any field.
                    if (!string.IsNullOrEmpty(pkParamValueName) && field.Name.ToLower() == pkParamValueName.ToLower())
                    {
                        // The key parameter is named after pkParamValueName rather than the field
                        // name. The read-back below uses the same name, so the two stay in step.
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + pkParamValueName,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, field.DBDataType),
                            GetDataTypeLength(field.length, field.DBDataType),
                            GetParameterValueExpression(field.DBDataType,
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                field.Nullable), "ParameterDirection.InputOutput");
                        if (_languageType == Enums.Language.CSharp)
                        {
                            // The "?" is stripped from the resolved type so that the cast targets
                            // the plain value type, turning "int?" into "int". VB instead parses
                            // the value's text with that type's Parse method.
                            modificationText = string.Format("\t\t\t\t\t\t{0} = ({1})cmd.Parameters[\"{3}{2}\"].Value;",
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType).Replace("?", ""),
                                pkParamValueName, paramPrefixSymbol);
                        }
                        else
                        {
                            modificationText = string.Format("\t\t\t\t\t\t{0} = {1}.Parse(cmd.Parameters(\"{3}{2}\").Value.ToString())",
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                Helper.ResolveDbVersionDataType(field.DBDataType, _dBVersion, _languageType).Replace("?", ""),
                                pkParamValueName, paramPrefixSymbol);
                        }

                    }
                    else
                    {

                        // Every other field is a plain input whose value comes from the entity's
                        // property with the capitalised field name.
                        generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                            paramPrefixSymbol + field.Name,
                            enumDataType + "." + Helper.GetSqlDbTypeFromSqlType(_dBVersion, field.DBDataType),
                            GetDataTypeLength(field.length, field.DBDataType),
                            GetParameterValueExpression(field.DBDataType,
                                Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name),
                                field.Nullable), "ParameterDirection.Input");
                    }
                    generatedCode.AppendLine();
                }
            }

            if (_languageType == Enums.Language.CSharp)
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.Field field in _fields)
                    {
                        names.Add(Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name));
                    }
                    // Enterprise Library receives every property by position, the key included,
                    // and nothing is read back.
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1});", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Insert", string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery();");
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit();");
                }
                // The key read-back sits inside the try after the commit, so a failed insert or
                // commit leaves the entity's key property unchanged.
                generatedCode.AppendLine(modificationText);
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem adding {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem adding {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t}");
                }
                generatedCode.AppendLine("\t\t\t}");

                // Returns the entity's key property. In the Enterprise Library variant, which has
                // no read-back line, that is the value the caller passed in.
                generatedCode.AppendFormat("\t\t\treturn {0}.{1};", Helper.SetFirstCharLowercase(_objectName), Helper.CapitaliseFirstChar(pkParamValueName));
                generatedCode.AppendLine();
            }
            else
            {
                if (_useEntLib)
                {
                    List<string> names = new List<string>();
                    foreach (Data.Field field in _fields)
                    {
                        names.Add(Helper.SetFirstCharLowercase(_objectName) + "." + Helper.CapitaliseFirstChar(field.Name));
                    }
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1})", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Insert", string.Join(", ", names.ToArray()));
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery()");
                }
                    
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit()");
                }
                generatedCode.AppendLine(modificationText);
                generatedCode.AppendFormat("\t\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem adding {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tcatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem adding {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tEnd Try");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\tEnd Using");
                }
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\tReturn {0}.{1}", Helper.SetFirstCharLowercase(_objectName), Helper.CapitaliseFirstChar(pkParamValueName));
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// A linear scan that returns the first field marked PK; if several are marked, only the
        /// first is used, and null means the table has no key.
        /// </summary>
        private string GetPKFromFields()
        {
            foreach (Data.Field field in _fields)
            {
                if (field.PK)
                {
                    return field.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// The same scan as GetPKFromFields, but it returns the key field's DB type. With no key
        /// field, the marker text it returns goes on to the type helpers unchanged.
        /// </summary>
        private string GetPKDataType()
        {
            foreach (Data.Field field in _fields)
            {
                if (field.PK)
                {
                    return field.DBDataType;
                }
            }
            return "??UNKNOWN??";
        }

        /// <summary>
        /// Turns a stored length into the size literal of a generated GetCommandParameter call. The
        /// SQL Server "-1" test runs first, for both languages, and returns
        /// SQL_SERVER_MAX_DATA_LENGTH. After that, a null or empty length gives the language's null
        /// literal ("null" or "Nothing"), and any other text passes through unchanged, so a DB2
        /// "-1" stays "-1".
        /// </summary>
        private string GetDataTypeLength(string length, string dataType)
        {
            if (_dBVersion == Enums.DBVersion.SQLSERVER && length == "-1")
            {
                return SQL_SERVER_MAX_DATA_LENGTH;
            }

            if (_languageType == Enums.Language.CSharp)
            {
                if(string.IsNullOrEmpty(length))
                {
                    return "null";
                }
                else
                {
                    return length;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(length))
                {
                    return "Nothing";
                }
                else
                {
                    return length;
                }
            }
        }

        /// <summary>
        /// Emits the body of the standard Delete method. It runs "{schema}{Table}DeleteBy{key}"
        /// with the key as its only input parameter. The result becomes true after the call and
        /// before any commit.
        /// </summary>
        private void AppendDeleteMethod(StringBuilder generatedCode, string pkParamValueName, string pkDataType)
        {
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            generatedCode.AppendLine();
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\t\tbool result = false;");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\tcon.Open();");
            }
            else
            {
                generatedCode.AppendLine("\t\t\tDim result As Boolean = false");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tcon.Open()");
            }

            if (_useTransactions)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                        generatedCode.AppendLine("\t\t\t\t{");
                        generatedCode.AppendLine("\t\t\t\t\ttry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tusing (" + transactionClass + " transaction = con.BeginTransaction())");
                    }
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }

                else
                {
                    if (_useEntLib)
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                        generatedCode.AppendLine("\t\t\t\t\tTry");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\tUsing transaction As " + transactionClass + " = con.BeginTransaction()");
                    }
                }
            }
            if (!_useEntLib)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    // The key part keeps its lowercased first character: schema "dbo", table
                    // "order" and key "orderId" give "dbo.OrderDeleteByorderId".
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{4}{1}DeleteBy{3}\", con {2});", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), pkParamValueName, _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\ttry");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{4}{1}DeleteBy{3}\", con {2})", commandClass, Helper.CapitaliseFirstChar(_tableName), (_useTransactions ? ", transaction" : ""), pkParamValueName, _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tTry");
                }
                if (_dBVersion == Enums.DBVersion.SQLSERVER)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                }
                else if (_dBVersion == Enums.DBVersion.DB2)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    else
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                }
            }

            if (_languageType == Enums.Language.CSharp)
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                    generatedCode.AppendLine("\t\t\t\t\tHelper _helper = new Helper();");

                    // The key value is the method argument itself, with no null wrapping and no
                    // size. Its type is the provider member that AppendPublicMethods derived from
                    // GetPKDataType.
                    generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}));", paramPrefixSymbol + pkParamValueName,
                        enumDataType + "." + pkDataType, "null", pkParamValueName, "ParameterDirection.Input");
                    generatedCode.AppendLine();
                }
                if (_useEntLib)
                {
                    // Enterprise Library receives the key argument as the procedure's only
                    // positional value.
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1});", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "DeleteBy" + pkParamValueName, pkParamValueName);
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery();");
                }
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true;");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback();");
                }
                generatedCode.AppendLine("\t\t\t\t\t}");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t}");
                }
                generatedCode.AppendLine("\t\t\t}");

                generatedCode.AppendFormat("\t\t\treturn result;");
                generatedCode.AppendLine();
            }
            else
            {
                if (!_useEntLib)
                {
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = new Helper()");
                    // VB passes the key argument through SetFirstCharLowercase, the same
                    // lowercasing the VB signature applies to its parameter name.
                    generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))", paramPrefixSymbol + pkParamValueName,
                            enumDataType + "." + pkDataType, "Nothing", Helper.SetFirstCharLowercase(pkParamValueName), "ParameterDirection.Input");
                    generatedCode.AppendLine();
                }
                if (_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\t\t\t\tdb.ExecuteNonQuery(\"{0}\", {1})", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "DeleteBy" + pkParamValueName, pkParamValueName);
                    generatedCode.AppendLine("\t\t\t\t\t\t");
                }
                else
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tcmd.ExecuteNonQuery()");
                }
                    
                generatedCode.AppendLine("\t\t\t\t\t\tresult = true");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Commit()");
                }
                generatedCode.AppendFormat("\t\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tCatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem deleting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\ttransaction.Rollback()");
                }
                generatedCode.AppendLine("\t\t\t\t\tEnd Try");
                if (_useTransactions)
                {
                    generatedCode.AppendLine("\t\t\t\tEnd Using");
                }
                generatedCode.AppendLine("\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\treturn result");
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Emits the body of the GetAll method. It runs "{schema}{Table}Select" with no parameters,
        /// builds a list with one entity per row through GenerateDataReaderCode, and returns it. As
        /// with the custom select, no rows give an empty list, and an exception caught before the
        /// list exists gives null.
        /// </summary>
        private void AppendGetAllMethod(StringBuilder generatedCode)
        {
            string collectionName = Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName));
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendFormat("\t\t\tList<{0}> {1}Collection = null;", objectName, Helper.SetFirstCharLowercase(collectionName));
                generatedCode.AppendLine();
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\ttry");
                generatedCode.AppendLine("\t\t\t\t{");
                generatedCode.AppendLine("\t\t\t\t\tcon.Open();");
                if (!_useEntLib)
                {
                    // Schema "dbo" and table "order" give "dbo.OrderSelect".
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{2}{1}Select\", con);", commandClass, Helper.CapitaliseFirstChar(_tableName), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "SqlDataReader", "{");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "DB2DataReader", "{");
                    }
                }
                else
                {
                    // Enterprise Library runs the Select procedure with no values.
                    generatedCode.AppendFormat("\t\t\t\t\tusing(IDataReader reader = db.ExecuteReader(\"{0}\"))", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Select");
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                    
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\tif (reader != null)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                generatedCode.AppendFormat("\t\t\t\t\t\t{0}Collection = new List<{1}>();", collectionName, objectName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\twhile(reader.Read())");
                generatedCode.AppendLine("\t\t\t\t\t\t{");
                // A new entity per row, so each list element is a separate object.
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0} {1} = new {0}();", objectName, collectionName);
                generatedCode.AppendLine();
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}Collection.Add({0});", collectionName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t}");
                generatedCode.AppendFormat("\t\t\treturn {0}Collection;", collectionName, objectName);
                generatedCode.AppendLine();
            }
            else
            {
                // VB branch: the same structure, with Using, Try/Catch/End Try and While/End
                // While.
                generatedCode.AppendFormat("\t\t\tDim {1}Collection As List(Of {0}) = Nothing", objectName, Helper.SetFirstCharLowercase(collectionName));
                generatedCode.AppendLine();
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = new {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tTry");
                generatedCode.AppendLine("\t\t\t\t\tcon.Open()");
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{2}{1}Select\", con)", commandClass, Helper.CapitaliseFirstChar(_tableName), _tableSchema);
                    generatedCode.AppendLine();
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "SqlDataReader");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "DB2DataReader");
                    }
                    generatedCode.AppendLine();
                }
                else 
                {
                    generatedCode.AppendFormat("\t\t\t\t\tUsing reader As IDataReader = db.ExecuteReader(\"{0}\")", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "Select");
                    generatedCode.AppendLine("\t\t\t\t\t");
                }
                generatedCode.AppendLine("\t\t\t\t\tIf reader IsNot Nothing Then");
                generatedCode.AppendFormat("\t\t\t\t\t\t{0}Collection = New List(Of {1})()", collectionName, objectName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\tWhile(reader.Read())");
                generatedCode.AppendFormat("\t\t\t\t\t\t\tDim {1} As {0} = New {0}()", objectName, collectionName);
                generatedCode.AppendLine();
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}Collection.Add({0})", collectionName);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t\t\tEnd While");
                generatedCode.AppendLine("\t\t\t\t\tEnd If");
                generatedCode.AppendLine("\t\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\tCatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\tEnd Try");
                generatedCode.AppendLine("\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\tReturn {0}Collection", collectionName, objectName);
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Emits the body of GetById. It runs the SelectBy{key} procedure with the key as its only
        /// input and fills one entity from the reader. The entity is replaced for each row read, so
        /// several rows leave it holding the last one. The plain provider variant builds the
        /// procedure name from _tableName as given; the Enterprise Library variant uses its
        /// capitalised form.
        /// </summary>
        private void AppendGetByIdMethod(StringBuilder generatedCode, string pkParamValueName, string pkDataType)
        {
            string collectionName = Helper.SetFirstCharLowercase(Helper.SetFirstCharLowercase(_objectName));
            string objectName = Helper.CapitaliseFirstChar(_objectName);

            if (_languageType == Enums.Language.CSharp)
            {
                // The entity variable takes the lowercased entity name, e.g. order.
                generatedCode.AppendFormat("\t\t\t{0} {1} = null;", objectName, collectionName);
                generatedCode.AppendLine();
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tusing ({0} con = new {0}(Helper.ConnectionString))", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDatabase db = DatabaseFactory.CreateDatabase();");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tusing (DbConnection con = db.CreateConnection())");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t{");
                generatedCode.AppendLine("\t\t\t\ttry");
                generatedCode.AppendLine("\t\t\t\t{");
                generatedCode.AppendLine("\t\t\t\t\tcon.Open();");
                if (!_useEntLib)
                {
                    // Schema "dbo", table "order" and key "orderId" give
                    // "dbo.orderSelectByorderId".
                    generatedCode.AppendFormat("\t\t\t\t\t{0} cmd = new {0}(\"{3}{1}SelectBy{2}\", con);", commandClass, _tableName,
                        pkParamValueName, _tableSchema);
                    generatedCode.AppendLine();
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tSqlParameterCollection param = cmd.Parameters;");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDB2ParameterCollection param = cmd.Parameters;");
                    }
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure;");
                    generatedCode.AppendLine("\t\t\t\t\tHelper helper = new Helper();");
                    // The key value is the method argument as it is, with no null wrapping and no
                    // size.
                    generatedCode.AppendFormat("\t\t\t\t\tparam.Add(helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}));", paramPrefixSymbol + pkParamValueName,
                        enumDataType + "." + pkDataType, "null", pkParamValueName, "ParameterDirection.Input");
                    generatedCode.AppendLine();
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "SqlDataReader", "{");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tusing({0} reader = cmd.ExecuteReader()){1}", "DB2DataReader", "{");
                    }
                    generatedCode.AppendLine();
                }
                else
                {
                    // Enterprise Library receives the key argument by position, after the
                    // procedure name.
                    generatedCode.AppendFormat("\t\t\t\t\tusing(IDataReader reader = db.ExecuteReader(\"{0}\",{1}))", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "SelectBy" + pkParamValueName, pkParamValueName);
                    generatedCode.AppendLine("\t\t\t\t\t{");
                }
                generatedCode.AppendLine("\t\t\t\t\tif (reader != null)");
                generatedCode.AppendLine("\t\t\t\t\t{");
                generatedCode.AppendLine("\t\t\t\t\t\twhile(reader.Read())");
                generatedCode.AppendLine("\t\t\t\t\t\t{");
                // Made only for a row read, so an id with no row gives null.
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0} = new {1}();", collectionName, objectName);
                generatedCode.AppendLine();
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendLine("\t\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t\t}");
                generatedCode.AppendLine("\t\t\t}");
                generatedCode.AppendFormat("\t\t\t\tcatch ({0} ex)", sqlExceptionClass);
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t\tcatch (Exception ex)");
                generatedCode.AppendLine("\t\t\t\t{");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex);");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\");", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t}");

                generatedCode.AppendLine("\t\t\t}");
                // Returned after the connection's using block, so the connection has already been
                // disposed.
                generatedCode.AppendFormat("\t\t\treturn {0};", collectionName, objectName);
                generatedCode.AppendLine();
            }
            else
            {
                generatedCode.AppendFormat("\t\t\tDim {1} As {0} = Nothing", objectName, collectionName);
                generatedCode.AppendLine();
                if (!_useEntLib)
                {
                    generatedCode.AppendFormat("\t\t\tUsing con As {0} = New {0}(Helper.ConnectionString)", connectionClass);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tDim db As Database = DatabaseFactory.CreateDatabase()");
                    generatedCode.AppendLine();
                    generatedCode.AppendFormat("\t\t\tUsing con As DbConnection = db.CreateConnection()");
                }
                generatedCode.AppendLine();
                generatedCode.AppendLine("\t\t\t\tTry");
                generatedCode.AppendLine("\t\t\t\t\tcon.Open()");
                if (!_useEntLib)
                {
                    // The VB variant builds the same procedure name from _tableName as given.
                    generatedCode.AppendFormat("\t\t\t\t\tDim cmd As {0} = New {0}(\"{3}{1}SelectBy{2}\", con)", commandClass, _tableName,
                        pkParamValueName, _tableSchema);
                    generatedCode.AppendLine();
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As SqlParameterCollection = cmd.Parameters");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendLine("\t\t\t\t\tDim param As DB2ParameterCollection = cmd.Parameters");
                    }
                    generatedCode.AppendLine("\t\t\t\t\tcmd.CommandType = System.Data.CommandType.StoredProcedure");
                    generatedCode.AppendLine("\t\t\t\t\tDim _helper As Helper = new Helper()");
                    generatedCode.AppendFormat("\t\t\t\t\tparam.Add(_helper.GetCommandParameter(\"{0}\",{1},{2},{3},{4}))", paramPrefixSymbol + pkParamValueName,
                        enumDataType + "." + pkDataType, "Nothing", pkParamValueName, "ParameterDirection.Input");
                    generatedCode.AppendLine();
                    if (_dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "SqlDataReader");
                    }
                    else if (_dBVersion == Enums.DBVersion.DB2)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\tUsing reader As {0} = cmd.ExecuteReader()", "DB2DataReader");
                    }
                    generatedCode.AppendLine();
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\t\t\tUsing reader As IDataReader = db.ExecuteReader(\"{0}\",{1})", _tableSchema + Helper.CapitaliseFirstChar(_tableName) + "SelectBy" + pkParamValueName, pkParamValueName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\t\tIf (reader IsNot Nothing) Then");
                generatedCode.AppendLine("\t\t\t\t\t\tWhile(reader.Read())");
                generatedCode.AppendFormat("\t\t\t\t\t\t\t{0} = New {1}()", collectionName, objectName);
                generatedCode.AppendLine();
                GenerateDataReaderCode(generatedCode, collectionName);
                generatedCode.AppendLine("\t\t\t\t\t\tEnd While");
                generatedCode.AppendLine("\t\t\t\t\tEnd If");
                generatedCode.AppendLine("\t\t\t\tEnd Using");
                generatedCode.AppendFormat("\t\t\t\tCatch ex As {0}", sqlExceptionClass);
                generatedCode.AppendLine();
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\tCatch ex As Exception");
                if (_loggingException)
                {
                    generatedCode.AppendLine("\t\t\t\t\t\tLogger.LogException(ex)");
                    generatedCode.AppendFormat("\t\t\t\t\t\tCustomException.ThrowCustomException(\"The system had a problem getting {0}\")", objectName);
                    generatedCode.AppendLine();
                }
                generatedCode.AppendLine("\t\t\t\tEnd Try");
                generatedCode.AppendLine("\t\t\tEnd Using");
                if (_languageType == Enums.Language.CSharp)
                {
                    generatedCode.AppendFormat("\t\t\tReturn {0}", collectionName, objectName);
                }
                else
                {
                    generatedCode.AppendFormat("\t\t\tReturn {0}", collectionName, objectName);
                }
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Builds the value expression for a generated parameter. A nullable column gets a null
        /// test that substitutes the provider's null value from Helper.GetSqlNullValue, with both
        /// branches cast to object because a C# conditional needs one common type. "order.Qty",
        /// nullable, gives "order.Qty == null ? (object)&lt;null value&gt;: (object)order.Qty".
        /// </summary>
        private string GetParameterValueExpression(string sqlType, string objectField, bool isNullable)
        {
            if (isNullable)
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return string.Format("{0} == null ? (object){1}: (object){0}", Helper.SetFirstCharLowercase(objectField), Helper.GetSqlNullValue(sqlType,_dBVersion));
                }
                else
                {
                    // VB's IIf takes its arguments as Object, and CObj converts both branches to
                    // that type.
                    return string.Format("IIf({0} is Nothing, CObj({1}), CObj({0}))", Helper.SetFirstCharLowercase(objectField), Helper.GetSqlNullValue(sqlType, _dBVersion));
                }
            }
            else
            {
                // Non-nullable values are emitted unchanged, without the first-character
                // lowercasing the nullable path applies.
                return objectField;
            }
        }

        /// <summary>
        /// Emits the per-row mapping from reader columns to entity properties for every field in
        /// _fields. Each field looks up its ordinal by column name and assigns the property using
        /// the getter from GetReaderGetMethod, the suffix from GetReaderMethodProperty and, for a
        /// DB2 time column, .TimeOfDay. A nullable DB2 integer Qty gives "order.Qty =
        /// !reader.IsDBNull(ordinal)? reader.GetDB2Int32(ordinal).Value:new
        /// Nullable&lt;int&gt;();".
        /// </summary>
        private void GenerateDataReaderCode(StringBuilder generatedCode, string objectInstance)
        {
            if (_languageType == Enums.Language.CSharp)
            {
                // Declared once per row body, because the loop below reassigns it for each column;
                // one declaration per column would repeat the name in the same scope.
                generatedCode.AppendLine("\t\t\t\t\t\t\tint ordinal;");
            }
            else
            {
                generatedCode.AppendLine("\t\t\t\t\t\t\tDim ordinal As Integer");
            }
            foreach (Data.Field tableField in _fields)
            {

                // Columns are found by name, so the reader's column order does not matter, but
                // every field name has to be present in the result set.
                generatedCode.AppendFormat("\t\t\t\t\t\t\tordinal = reader.GetOrdinal(\"{0}\")" + (_languageType == Enums.Language.CSharp ? ";" : ""), tableField.Name);
                generatedCode.AppendLine();

                if (tableField.Nullable)
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}.{1} = !reader.IsDBNull(ordinal)? reader.{2}(ordinal){5}{4}:{3}" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                        Helper.SetFirstCharLowercase(objectInstance),
                        Helper.CapitaliseFirstChar(tableField.Name),
                        GetReaderGetMethod(tableField.DBDataType),
                        SpecialCaseNullableType(GetReaderGetMethod(tableField.DBDataType), tableField.DBDataType),
                            _dBVersion == Enums.DBVersion.DB2 && tableField.DBDataType.ToLower() == "time" ? ".TimeOfDay" : "",
                            GetReaderMethodProperty(_dBVersion, tableField.DBDataType.ToLower()));
                    }
                    else
                    {
                        // VB form of the same test, built with IIf.
                        generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}.{1} = IIf(Not reader.IsDBNull(ordinal),reader.{2}(ordinal){5}{4},{3})" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                        Helper.SetFirstCharLowercase(objectInstance),
                        Helper.CapitaliseFirstChar(tableField.Name),
                        GetReaderGetMethod(tableField.DBDataType),
                        SpecialCaseNullableType(GetReaderGetMethod(tableField.DBDataType), tableField.DBDataType),
                            _dBVersion == Enums.DBVersion.DB2 && tableField.DBDataType.ToLower() == "time" ? ".TimeOfDay" : "",
                            GetReaderMethodProperty(_dBVersion, tableField.DBDataType.ToLower()));
                    }
                }
                else
                {
                    // Non-nullable fields are read directly, with the same suffix order: the
                    // provider property first, then .TimeOfDay for a DB2 time column.
                    generatedCode.AppendFormat("\t\t\t\t\t\t\t{0}.{1} = reader.{2}(ordinal){4}{3}" + (_languageType == Enums.Language.CSharp ? ";" : ""),
                        Helper.SetFirstCharLowercase(objectInstance), 
                        Helper.CapitaliseFirstChar(tableField.Name),
                        GetReaderGetMethod(tableField.DBDataType),
                            _dBVersion == Enums.DBVersion.DB2 && tableField.DBDataType.ToLower() == "time"? ".TimeOfDay" : "",
                            GetReaderMethodProperty(_dBVersion, tableField.DBDataType.ToLower()));
                }
                generatedCode.AppendLine();
            }
        }

        /// <summary>
        /// Chooses the fallback a nullable property gets for a DBNull column, keyed by the reader
        /// getter name. Each value-type getter maps to an empty Nullable of the matching type in
        /// the chosen language. Any other getter falls through to null or Nothing.
        /// </summary>
        private string SpecialCaseNullableType(string readerGetterType, string dbType)
        {
            // The Int32 getters of both providers share one fallback: GetInt32 and GetDB2Int32
            // both give new Nullable<int>() in C#.
            if (readerGetterType == "GetInt32" || readerGetterType == "GetDB2Int32")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<int>()";
                }
                else
                {
                    return "New Nullable(Of Integer)(Nothing)";
                }
            }
            else if (readerGetterType == "GetInt16" || readerGetterType == "GetDB2Int16")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<short>()";
                }
                else
                {
                    return "New Nullable(Of Short)(Nothing)";
                }
            }
            else if (readerGetterType == "GetDB2Int64" || readerGetterType =="GetInt64")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<long>()";
                }
                else
                {
                    return "New Nullable(Of Long)(Nothing)";
                }
            }
            else if (readerGetterType == "GetDateTime")
            {
                // A DB2 time column is read with GetDateTime followed by .TimeOfDay, so its
                // fallback is a TimeSpan rather than a DateTime.
                if(_dBVersion == Enums.DBVersion.DB2 && dbType.ToLower() == "time")
                {
                    if (_languageType == Enums.Language.CSharp)
                    {
                        return "new Nullable<TimeSpan>()";
                    }
                    else
                    {
                        return "New Nullable(Of TimeSpan)(Nothing)";
                    }
                }
                else
                { 
                    if (_languageType == Enums.Language.CSharp)
                    {
                        return "new Nullable<DateTime>()";
                    }
                    else
                    {
                        return "New Nullable(Of DateTime)(Nothing)";
                    }
                }
            }
            else if (readerGetterType == "GetChar")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<char>()";
                }
                else
                {
                    return "New Nullable(Of Char)(Nothing)";
                }
            }
            else if (readerGetterType == "GetTimeSpan")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<TimeSpan>()";
                }
                else
                {
                    return "New Nullable(Of TimeSpan)(Nothing)";
                }
            }
            else if (readerGetterType == "GetFloat" || readerGetterType == "GetDB2Real")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<float>()";
                }
                else
                {
                    return "New Nullable(Of Single)(Nothing)";
                }
            }
            else if (readerGetterType == "GetDecimal" || readerGetterType == "GetDB2Decimal")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<decimal>()";
                }
                else
                {
                    return "New Nullable(Of Decimal)(Nothing)";
                }
            }
            else if (readerGetterType == "GetDouble" || readerGetterType == "GetDB2Double")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<double>()";
                }
                else
                {
                    return "New Nullable(Of Double)(Nothing)";
                }
            }
            else if (readerGetterType == "GetBoolean")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<bool>()";
                }
                else
                {
                    return "New Nullable(Of Boolean)(Nothing)";
                }
            }
            else if (readerGetterType == "GetByte")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<byte>()";
                }
                else
                {
                    return "New Nullable(Of Byte)(Nothing)";
                }
            }
            else if (readerGetterType == "GetGuid")
            {
                if (_languageType == Enums.Language.CSharp)
                {
                    return "new Nullable<Guid>()";
                }
                else
                {
                    return "New Nullable(Of Guid)(Nothing)";
                }
            }
            else // should be string
            {
                // Reached by GetString, GetValue, GetSqlXml, GetSqlBytes and the DB2 xml, binary
                // and LOB getters, among others.
                if (_languageType == Enums.Language.CSharp)
                {
                    return "null";
                }
                else
                {
                    return "Nothing";
                }
            }
        }

        /// <summary>
        /// Maps a column's DB type to the name of the reader method the generated code calls. Each
        /// provider has its own table, and unlisted types fall back to GetValue. A DBVersion other
        /// than the two leaves the result null.
        /// </summary>
        private string GetReaderGetMethod(string fieldDataType)
        {
            string returnGetMethod = null;
            if (_dBVersion == Enums.DBVersion.SQLSERVER)
            {
                // Lowercasing makes the match case-insensitive, so "NVarChar" finds GetString.
                // Matching is otherwise exact: "nvarchar(50)" falls to GetValue, since only the
                // "(1)" length forms are listed.
                switch (fieldDataType.ToLower())
                {
                    case "real":
                        returnGetMethod = "GetFloat";
                        break;
                    case "tinyint unsigned":
                        returnGetMethod = "GetByte";
                        break;
                    case "uniqueidentifier":
                        returnGetMethod = "GetGuid";
                        break;
                    case "xml":
                        returnGetMethod = "GetSqlXml";
                        break;
                    case "nvarchar(1)":
                    case "nchar(1)":
                    case "nchar":
                    case "nvarchar":
                    case "varchar":
                    case "char":
                    case "tinytext":
                    case "text":
                    case "ntext":
                    case "mediumtext":
                    case "longtext":
                    case "enum":
                    case "set":
                    case "image":
                        returnGetMethod = "GetString";
                        break;
                    case "tinyint":
                    case "smallint":
                        returnGetMethod = "GetInt16";
                        break;
                    case "int":
                    case "year":
                    case "mediumint":
                    case "mediumint unsigned":
                        returnGetMethod = "GetInt32";
                        break;
                    case "datetime":
                    case "date":
                    case "timestamp":
                    case "time":
                    case "smalldatetime":
                        returnGetMethod = "GetDateTime";
                        break;
                    case "int unsigned":
                    case "bigint":
                    case "double":
                    case "float":
                        returnGetMethod = "GetDouble";
                        break;
                    case "smallmoney":
                    case "money":
                    case "decimal":
                    case "numeric":
                        returnGetMethod = "GetDecimal";
                        break;
                    case "bit":
                        returnGetMethod = "GetBoolean";
                        break;
                    case "timespan":
                        returnGetMethod = "GetTimeSpan";
                        break;
                    // SQL Server binary types are read as SqlBytes. GetReaderMethodProperty
                    // appends .Value for the same names, so the property receives the byte array.
                    case "varbinary":
                    case "varbinary(1)":
                    case "binary(1)":
                    case "binary":
                    case "rowversion":
                        returnGetMethod = "GetSqlBytes";
                        break;
                    default:
                        returnGetMethod = "GetValue";
                        break;
                }
            }
            else if (_dBVersion == Enums.DBVersion.DB2)
            {
                // The DB2 table is matched the same way, on the lowercased type name.
                switch (fieldDataType.ToLower())
                {
                    // DB2 getters that return provider structures are paired in
                    // GetReaderMethodProperty with .Value, or with .GetString() for xml.
                    case "real":
                        returnGetMethod = "GetDB2Real";
                        break;
                    case "xml":
                        returnGetMethod = "GetDB2Xml";
                        break;
                    case "char":
                    case "character":
                    case "character(1)":
                        returnGetMethod = "GetChar";
                        break;
                    case "varchar":
                    case "longvarchar(1)":
                    case "graphic":
                    case "vargraphic":
                    case "longvargraphic(1)":
                        returnGetMethod = "GetString";
                        break;
                    case "integer":
                        returnGetMethod = "GetDB2Int32";
                        break;
                    case "double":
                    case "float":
                        returnGetMethod = "GetDB2Double";
                        break;
                    case "decimal":
                    case "numeric":
                        returnGetMethod = "GetDB2Decimal";
                        break;
                    case "timestamp":
                    case "date":
                    case "time":
                        // time shares GetDateTime with the date types; GenerateDataReaderCode
                        // appends .TimeOfDay for it.
                        returnGetMethod = "GetDateTime";
                        break;
                    case "binary":
                    case "varbinary":
                    case "longvarbinary":
                        returnGetMethod = "GetDB2Binary";
                        break;
                    case "blob":
                        returnGetMethod = "GetDB2Blob";
                        break;
                    case "clob":
                    case "dbclob":
                        returnGetMethod = "GetDB2Clob";
                        break;
                    case "smallint":
                        returnGetMethod = "GetInt16";
                        break;
                    case "bigint":
                        returnGetMethod = "GetInt64";
                        break;
                    default:
                        returnGetMethod = "GetValue";
                        break;
                }
            }
            return returnGetMethod;
        }

        /// <summary>
        /// Returns the text appended after the reader call. The parameter hides the field of the
        /// same name, so the argument decides. On DB2, the integer, real, double, float, decimal,
        /// numeric, binary and LOB types get .Value and xml gets .GetString(). On SQL Server, the
        /// binary types get .Value; every other type gets empty text.
        /// </summary>
        private string GetReaderMethodProperty(Enums.DBVersion _dBVersion, string dbDataType)
        {
            string returnProperty = "";

            if (_dBVersion == Enums.DBVersion.DB2)
            {
                // The DB2 table expects lowercase names, which both callers supply by lowercasing
                // the column type.
                switch (dbDataType)
                {
                    case "xml":
                        returnProperty = ".GetString()";
                        break;
                    case "real":
                    case "integer":
                    case "double":
                    case "float":
                    case "decimal":
                    case "numeric":
                    case "binary":
                    case "varbinary":
                    case "longvarbinary":
                    case "clob":
                    case "blob":
                    case "dbclob":
                        returnProperty = ".Value";
                        break;
                    default:
                        returnProperty = "";
                        break;
                }
            }

            if (_dBVersion == Enums.DBVersion.SQLSERVER)
            {
                // This switch has no default case; any name other than the binary ones keeps the
                // empty text set above.
                switch (dbDataType)
                {
                    case "varbinary":
                    case "varbinary(1)":
                    case "binary(1)":
                    case "binary":
                    case "rowversion":
                        returnProperty = ".Value";
                        break;
                }
            }
            return returnProperty;
        }

        /// <summary>
        /// C# only: the _IsDisposed field read by the generated Dispose(bool). VB's Dispose keeps
        /// its state in a Static local instead.
        /// </summary>
        private void AppendPrivateFields(StringBuilder generatedCode)
        {
            if (_languageType == Enums.Language.CSharp)
            {
                generatedCode.AppendLine("\t\tprivate bool _IsDisposed = false;");
            }
        }

        /// <summary>
        /// Writes the buffer to "{GenerationWritePath}\DataAccessLayer\{Name}Data.cs" or ".vb",
        /// creating the folder if needed and overwriting any existing file. An exception is shown
        /// in a message box and not rethrown, so Create returns normally even when nothing was
        /// written. The finally block flushes and closes the writer whenever one was opened.
        /// </summary>
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter writer = null;

            try
            {
                // The output folder is created on first use, so a new write path needs no setup.
                if (!Directory.Exists(Path.Combine(Properties.Settings.Default.GenerationWritePath, "DataAccessLayer")))
                {
                    Directory.CreateDirectory(Path.Combine(Properties.Settings.Default.GenerationWritePath, "DataAccessLayer"));
                }

                // The file name follows the generated class name: objectName "order" gives
                // OrderData.cs, or OrderData.vb for VB.
                string path = Path.Combine(Properties.Settings.Default.GenerationWritePath, "DataAccessLayer") + "\\" + Helper.CapitaliseFirstChar(_objectName) + "Data" + (_languageType == Enums.Language.CSharp ? ".cs" : ".vb");
                // Constructing a StreamWriter from a path creates the file, or overwrites it if it
                // already exists.
                writer = new StreamWriter(path);
                writer.Write(generatedCode.ToString());
                // Raised after Write but before the finally block flushes and closes the writer,
                // so a handler that opens the file at once may find it incomplete.
                FireUpdateUIEvent(Helper.CapitaliseFirstChar(_objectName) + "Data" + (_languageType == Enums.Language.CSharp ? ".cs" : ".vb")); 
                
            }
            catch (Exception ex)
            {
                // The error reaches the user only through this dialog; the caller of Create is not
                // told.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // The writer is null when the failure happened before it was opened, for example
                // while creating the folder.
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Copies the delegate to a local before the null test, so an unsubscribe between the test
        /// and the call cannot leave a null delegate to invoke.
        /// </summary>
        private void FireUpdateUIEvent(string message)
        {
            UIEventHandler handler = UpdateUI;

            if (handler != null)
            {
                handler(new UIEventArgs(message));
            }
        }

        /// <summary>
        /// Drops the reference to the generated text so it can be collected; the other fields,
        /// event subscribers included, stay as they are. The finalizer runs this as well.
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
