/*
 * Generates stored procedure scripts for SQL Server or DB2 from table metadata, and can run them
 * against the server. Create reads one SPStructure per selected table through the metadata manager
 * for the chosen version. GenerateSP then fills version-specific templates for the enabled CRUD
 * operations and for custom methods, and joins every procedure into one GeneratedSP.sql under the
 * StoredProc folder of the configured write path. Beside it goes generatedScriptInfo.txt, which
 * lists that file and is what UpdateServer reads and executes. The CRUD pass must run before the
 * custom pass, because it fills tableSelectColumns and selectColumnList, which custom select
 * templates read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JustGenerate.Data;
using JustGenerate.Constants;
using IBM.Data.DB2;
using JustGenerate.Interfaces;
using System.Windows.Forms;
using System.Data.SqlClient;
using JustGenerate.Properties;
using System.IO;

namespace JustGenerate.Classes
{
    public class StoredProcGenerator
    {
        /// <summary>
        /// Picks the metadata manager, the template set, the parameter prefix and the script
        /// runner. Only the metadata choice falls back to SQL Server for any version other than
        /// DB2.
        /// </summary>
        private Constants.Enums.DBVersion _dbVersion;
        private string[] _selectedTables;
        /// <summary>
        /// Filled by Create in the order of _selectedTables and walked once by GenerateSP in that
        /// same order.
        /// </summary>
        private List<SPStructure> spStructs;
        /// <summary>
        /// Keyed by custom method name, which also becomes the status text. The first field of each
        /// list decides its method family, so every list needs at least one entry.
        /// </summary>
        private Dictionary<string, List<CustomField>> _customMethods;
        /// <summary>
        /// Counts one per CRUD procedure appended and one per custom entry. Only the full
        /// constructor sets it to zero, so a second Create on the same instance adds to the earlier
        /// count.
        /// </summary>
        int generatedItems;
        /// <summary>
        /// Column list for custom select templates, read only by ProcessCustomTemplate. The GetAll
        /// and GetById branches overwrite it with a table's non-empty SelectList, and custom
        /// selects overwrite it from tableSelectColumns; otherwise it keeps the last value set.
        /// </summary>
        String selectColumnList = "";
        private MySqlStoredProcGenerator.Data.CRUDOptions _crudOptions;
        /// <summary>
        /// Maps a table name to that table's SelectList. It is filled during the CRUD pass, and
        /// custom select entries look up their table here.
        /// </summary>
        private Dictionary<string, string> tableSelectColumns;
        /// <summary>
        /// Prefix for object names. Both template methods add a trailing dot to a non-empty value,
        /// so dbo becomes dbo.
        /// </summary>
        private string schema;

        #region Events
        public delegate void UpdateStatusEventHandler(StatusArg arg);
        /// <summary>
        /// Raised synchronously on the thread that called Create or UpdateServer, once per progress
        /// step.
        /// </summary>
        public event UpdateStatusEventHandler StatusMessageUpdate; 
        #endregion

        /// <summary>
        /// Sets no fields, so an instance built this way has no tables, options or custom methods
        /// for Create to use.
        /// </summary>
        public StoredProcGenerator() { }
        public StoredProcGenerator(JustGenerate.Constants.Enums.DBVersion dbVersion, string[] selectedTables, Dictionary<string, List<CustomField>> customMethods, MySqlStoredProcGenerator.Data.CRUDOptions crudOptions, string _schema)
        {
            _dbVersion = dbVersion;
            _selectedTables = selectedTables;
            _customMethods = customMethods;
            generatedItems = 0;
            _crudOptions = crudOptions;
            schema = _schema;
            // Created once per instance and never cleared. Entries from an earlier Create run
            // stay, and the first SelectList recorded for a table name is the one kept.
            tableSelectColumns = new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the number of procedures generated. Metadata for every table is read before any
        /// script is written, so a failure in one table's metadata stops the whole run. A failure
        /// while the scripts are built or written is shown, logged and thrown to the caller.
        /// </summary>
        public int Create()
        {
            spStructs = new List<SPStructure>();
            IMetaData metaData = null;
            if (_dbVersion == JustGenerate.Constants.Enums.DBVersion.DB2)
                metaData = new DB2MetaDataManager(_dbVersion);
            else
                metaData = new SqlMetaDataManager(_dbVersion);

            foreach(String table in _selectedTables)
            {
                // The status message follows the read, so it names a table whose metadata has
                // already been extracted.
                spStructs.Add(metaData.GetSPStructureFromTableStructure(table, _dbVersion));
                FireStatusMessage(string.Format("Extracting {0} Metadata",table));
            }
            // GenerateSP adds to generatedItems, so the count is read only after it returns.
            GenerateSP();
            return generatedItems;
        }

        /// <summary>
        /// Runs each file named in generatedScriptInfo.txt, one name per line, against the server.
        /// It depends on GenerateSP having written that list first; a missing list ends up in the
        /// catch block. Any version other than SQL Server or DB2 reads the lines and runs none.
        /// </summary>
        public void UpdateServer()
        {
            System.IO.StreamReader reader = null;
            try
            {
                reader = new System.IO.StreamReader(Properties.Settings.Default.GenerationWritePath + @"\StoredProc\" + "generatedScriptInfo.txt");
                    
                    while (!reader.EndOfStream)
                    {
                        // Each line is a bare file name, joined to the same StoredProc folder that
                        // holds the list.
                        string script = Properties.Settings.Default.GenerationWritePath + @"\StoredProc\" + reader.ReadLine();
                        if (_dbVersion == JustGenerate.Constants.Enums.DBVersion.SQLSERVER)
                            SqlScriptManager.RunSqlServerScript(script);
                        else if (_dbVersion == JustGenerate.Constants.Enums.DBVersion.DB2)
                        {
                            DB2ScriptManager.RunDB2ServerScript(script);
                        }
                    }
                    FireStatusMessage("Sql Server database updated");
            }
            catch (Exception ex)
            {
                
                    // A failure stops the remaining scripts; nothing here undoes the scripts that
                    // already ran.
                    FireStatusMessage(ex.Message);
                    MessageBox.Show(ex.Message);
                    ExceptionLogger.LogException(ex);
                    
            }
            finally
            {
                // The reader is assigned only if the list opened, so Close runs here after both
                // success and failure.
                if(reader != null)
                reader.Close();
            }
        }

        /// <summary>
        /// Builds every procedure into one in-memory script, then writes the list file and
        /// GeneratedSP.sql. For each table the order is delete, insert, select all, select by id,
        /// update; custom methods follow after all tables, in dictionary order. Delete,
        /// select-by-id and update are skipped for a table whose SPStructure has no identity.
        /// </summary>
        private void GenerateSP()
        {
            // The writers below need the StoredProc folder to exist before they open files in it.
            if (!System.IO.Directory.Exists(Path.Combine(Properties.Settings.Default.GenerationWritePath, "StoredProc")))
            {
                System.IO.Directory.CreateDirectory(Path.Combine(Properties.Settings.Default.GenerationWritePath, "StoredProc"));
            }

            List<String> generatedFiles = new List<string>();
            System.IO.StreamWriter sw = null;

            IEnumerator enumerator = spStructs.GetEnumerator();
            StringBuilder generatedSP = new StringBuilder();

            // Sets the DB2 command line processor's statement terminator to @ once, at the head of
            // the combined script and before any procedure.
            if (_dbVersion == Enums.DBVersion.DB2)
                generatedSP.AppendLine("--#Set Terminator @");
            
            try
            {
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    //Generate delete sp
                    if (_crudOptions.Delete && (enumerator.Current as SPStructure).HasIdentity)
                    {
                        // The name is only sent as status text; no file is written under it. If
                        // the helper returns Order Item and Id, the format gives Order
                        // ItemDeleteById.sql, and the space becomes an underscore:
                        // Order_ItemDeleteById.sql.
                        string scriptName = (string.Format("{0}DeleteBy{1}.sql", Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).TableName), Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).PKID))).Trim().Replace(" ", "_");
                        FireStatusMessage("Generating " + scriptName);
                        string processedTemplate = null;

                        if (_dbVersion == Enums.DBVersion.SQLSERVER)
                        {
                            processedTemplate = ProcessTemplate(Resources.SS_DELETEBYID, (enumerator.Current as SPStructure));
                        }
                        else if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            processedTemplate = ProcessTemplate(Resources.DB2DeleteById, (enumerator.Current as SPStructure));
                        }

                        // Trimming each filled template and appending it with AppendLine leaves
                        // exactly one line break between procedures.
                        generatedSP.AppendLine(processedTemplate.Trim());
                        generatedItems++;
                    }

                    //Generate insert sp
                    if (_crudOptions.Add)
                    {
                        string scriptName = (string.Format("{0}Insert.sql", Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).TableName))).Trim().Replace(" ", "_");
                        FireStatusMessage("Generating " + scriptName);

                        string processedTemplate = null;

                        if (_dbVersion == Enums.DBVersion.SQLSERVER)
                        {
                            processedTemplate = ProcessTemplate(Resources.SS_INSERT, (enumerator.Current as SPStructure));
                        }
                        else if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            processedTemplate = ProcessTemplate(Resources.DB2Insert, (enumerator.Current as SPStructure));
                        }

                        generatedSP.AppendLine(processedTemplate.Trim());
                        generatedItems++;
                    }

                    //Generate Select all sp
                    if (_crudOptions.GetAll)
                    {
                        // This assignment feeds only later custom select templates. The select-all
                        // template takes its column list from the SPStructure inside
                        // ProcessTemplate.
                        if(!string.IsNullOrEmpty((enumerator.Current as SPStructure).SelectList))
                         selectColumnList = (enumerator.Current as SPStructure).SelectList;
                        string processedTemplate = null;
                        if (_dbVersion == Enums.DBVersion.SQLSERVER)
                        {
                            processedTemplate = ProcessTemplate(Resources.SS_SELECTALL, (enumerator.Current as SPStructure));
                        }
                        else if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            processedTemplate = ProcessTemplate(Resources.DB2SelectAll, (enumerator.Current as SPStructure));
                        }

                        string scriptName = (string.Format("{0}SelectAll.sql", Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).TableName))).Trim().Replace(" ", "_");
                        FireStatusMessage("Generating " + scriptName);

                        generatedSP.AppendLine(processedTemplate.Trim());
                        generatedItems++;
                    }

                    //Generate select by id sp
                    if (_crudOptions.GetById && (enumerator.Current as SPStructure).HasIdentity)
                    {
                        if (!string.IsNullOrEmpty((enumerator.Current as SPStructure).SelectList))
                        selectColumnList = (enumerator.Current as SPStructure).SelectList;
                        string processedTemplate = null;

                        if (_dbVersion == Enums.DBVersion.SQLSERVER)
                        {
                            processedTemplate = ProcessTemplate(Resources.SS_SELECTBYID, (enumerator.Current as SPStructure));
                        }
                        else if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            processedTemplate = ProcessTemplate(Resources.DB2SelectById, (enumerator.Current as SPStructure));
                        }

                        generatedSP.AppendLine(processedTemplate.Trim());
                        string scriptName = (string.Format("{0}SelectBy{1}.sql", Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).TableName), Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).PKID))).Trim().Replace(" ", "_");
                        FireStatusMessage("Generating " + scriptName);
                        generatedItems++;
                    }

                    //Generate update sp
                    if (_crudOptions.Modify && (enumerator.Current as SPStructure).HasIdentity)
                    {
                        string processedTemplate = null;

                        if (_dbVersion == Enums.DBVersion.SQLSERVER)
                        {
                            processedTemplate = ProcessTemplate(Resources.SS_UPDATEBYID, (enumerator.Current as SPStructure));
                        }
                        else if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            processedTemplate = ProcessTemplate(Resources.DB2Update, (enumerator.Current as SPStructure));
                        }

                        generatedSP.AppendLine(processedTemplate.Trim());
                        string scriptName = (string.Format("{0}UpdateBy{1}.sql", Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).TableName), Helper.CapitaliseFirstChar((enumerator.Current as SPStructure).PKID))).Trim().Replace(" ", "_");
                        // Unlike the other branches, this message is the bare script name without
                        // the Generating prefix.
                        FireStatusMessage(scriptName);
                        generatedItems++;
                    }

                    // Recorded after the CRUD branches, whichever are enabled, so custom selects
                    // can find a table's columns even when GetAll and GetById are off.
                    if (!tableSelectColumns.ContainsKey((enumerator.Current as SPStructure).TableName))
                        tableSelectColumns.Add((enumerator.Current as SPStructure).TableName, (enumerator.Current as SPStructure).SelectList);
               }

                // Runs after the table loop, so tableSelectColumns already holds every selected
                // table.
                if (_crudOptions.Custom)
                {
                    foreach (KeyValuePair<string, List<CustomField>> entry in _customMethods)
                    {
                        // The first field's family picks the template. A family other than select,
                        // update or delete appends nothing but is still counted below.
                        switch (entry.Value[0].MethodFamily)
                        {
                            case Enums.MethodType.SELECT:
                                // The indexer throws when the table was not among the selected
                                // tables. A null entry leaves selectColumnList as it was.
                                if (tableSelectColumns[entry.Value[0].TableName] != null)
                                    selectColumnList = tableSelectColumns[entry.Value[0].TableName].ToString();
                                string customSelect = null;
                                if (_dbVersion == Enums.DBVersion.SQLSERVER)
                                {
                                    customSelect = ProcessCustomTemplate(Resources.SS_CUSTOMSELECT, entry.Value);
                                }
                                else if (_dbVersion == Enums.DBVersion.DB2)
                                {
                                    customSelect = ProcessCustomTemplate(Resources.DB2CustomSelect, entry.Value);
                                }
                                generatedSP.AppendLine(customSelect.Trim());

                                // scriptName is declared in this case and reused by the later
                                // cases, because all cases of a switch share one scope.
                                string scriptName = entry.Key + ".sql";
                                FireStatusMessage(scriptName);
                                break;
                            case Enums.MethodType.UPDATE:
                                string customUpdate = null;
                                if (_dbVersion == Enums.DBVersion.SQLSERVER)
                                {
                                    customUpdate = ProcessCustomTemplate(Resources.SS_CUSTOMUPDATE, entry.Value);
                                }
                                if (_dbVersion == Enums.DBVersion.DB2)
                                {
                                    customUpdate = ProcessCustomTemplate(Resources.DB2CustomUpdate, entry.Value);
                                }

                                generatedSP.AppendLine(customUpdate.Trim());
                                scriptName = entry.Key + ".sql";
                                FireStatusMessage(scriptName);
                                break;
                            case Enums.MethodType.DELETE:
                                string customDelete = null;
                                if (_dbVersion == Enums.DBVersion.SQLSERVER)
                                {
                                    customDelete = ProcessCustomTemplate(Resources.SS_CUSTOMDELETE, entry.Value);
                                }
                                else if (_dbVersion == Enums.DBVersion.DB2)
                                {
                                    customDelete = ProcessCustomTemplate(Resources.DB2CustomDelete, entry.Value);
                                }

                                generatedSP.AppendLine(customDelete.Trim());
                                scriptName = entry.Key + ".sql";
                                FireStatusMessage(scriptName);
                                break;
                        }
                        generatedItems++;
                    }
                }

                //Write Generated Sps
                generatedFiles.Add("GeneratedSP.sql");

                // The list is written before the SQL file and holds only GeneratedSP.sql, the file
                // UpdateServer later runs.
                sw = new System.IO.StreamWriter(Properties.Settings.Default.GenerationWritePath + @"\StoredProc\" + "generatedScriptInfo.txt");

                foreach (String fileName in generatedFiles)
                {
                    sw.WriteLine(fileName);
                }

                sw.Flush();
                sw.Close();
                // Opening a StreamWriter on a path creates or truncates the file, so
                // GeneratedSP.sql from an earlier run is replaced.
                sw = new System.IO.StreamWriter(Properties.Settings.Default.GenerationWritePath + @"\StoredProc\" + "GeneratedSP.sql");
                sw.Write(generatedSP.ToString());
                sw.Flush();
                sw.Close();

                FireStatusMessage("Generation Finished");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Problem generating Stored Procedures");
                // Dispose flushes and closes a writer still open and does nothing to a closed one.
                if (sw != null)
                {
                    sw.Dispose();
                }
                ExceptionLogger.LogException(ex);
                // Create's caller reports the failure instead of a count of written procedures.
                throw;
            }
        }

        /// <summary>
        /// Replaces each placeholder token in a template with the matching SPStructure value. Most
        /// replacements are skipped when the value is null or empty, which leaves that token in the
        /// output text. The identity clause and schema tokens are replaced every time.
        /// </summary>
        private string ProcessTemplate(String spTemplate, SPStructure spStruct)
        {
            // If the helper leaves Order Item unchanged, the trimmed name becomes Order_Item.
            if (!String.IsNullOrEmpty(spStruct.TableName))
                spTemplate = spTemplate.Replace(Substitutes.TABLE_NAME, Helper.CapitaliseFirstChar(spStruct.TableName).Trim().Replace(" ", "_"));
            // String.Replace with a null value removes the token, so a table without an identity
            // clause loses the token rather than keeping it.
            spTemplate = spTemplate.Replace(Substitutes.SET_IDENTITY_CLAUSE, spStruct.SetIdentityClause);

            if (!String.IsNullOrEmpty(spStruct.UpdateSetList))
                spTemplate = spTemplate.Replace(Substitutes.UPDATE_SET_LIST, spStruct.UpdateSetList);
            
            if(!String.IsNullOrEmpty(spStruct.PKWhereClause))
                spTemplate = spTemplate.Replace(Substitutes.PK_WHERE_CLAUSE, spStruct.PKWhereClause);
            
            if (!String.IsNullOrEmpty(spStruct.ParamList))
                spTemplate = spTemplate.Replace(Substitutes.PARAMETER_LIST, spStruct.ParamList);

            if (!String.IsNullOrEmpty(spStruct.InsertColumnNameList))
                spTemplate = spTemplate.Replace(Substitutes.INSERT_COLUMN_NAME_LIST, spStruct.InsertColumnNameList);
            
            if (!String.IsNullOrEmpty(spStruct.PKParam))
                spTemplate = spTemplate.Replace(Substitutes.PK_PARAM, spStruct.PKParam);
            
            if (!string.IsNullOrEmpty(spStruct.ParamValueList))
                spTemplate = spTemplate.Replace(Substitutes.PARAM_VALUE_LIST, spStruct.ParamValueList);
            
            if (!string.IsNullOrEmpty(spStruct.PKID))
                spTemplate = spTemplate.Replace(Substitutes.PKID, spStruct.PKID);

            if (!string.IsNullOrEmpty(spStruct.DBNAME))
                spTemplate = spTemplate.Replace(Substitutes.DBNAME, spStruct.DBNAME);

            // With schema dbo the token becomes dbo., so the template can place the token directly
            // before an object name. With no schema the token is removed.
            if (!string.IsNullOrEmpty(schema))
                spTemplate = spTemplate.Replace(Substitutes.SCHEMA, schema + ".");
            else
                spTemplate = spTemplate.Replace(Substitutes.SCHEMA, "");

            if (!string.IsNullOrEmpty(spStruct.SelectList))
                spTemplate = spTemplate.Replace(Substitutes.SELECTPARAM, spStruct.SelectList);

            return spTemplate;
        }

        /// <summary>
        /// Builds one custom procedure from its field list. Parameters, where terms and set items
        /// are collected per field, then joined and substituted. The database name, table name and
        /// procedure name come from the last field in the list.
        /// </summary>
        private String ProcessCustomTemplate(String spTemplate, List<CustomField> customField)
        {
            string spName = "";
            // SQL Server parameters start with @ and every other version's with p_. The where and
            // set clauses use the same prefix, so each column compares with its own parameter.
            string paramPrefix = _dbVersion == Enums.DBVersion.SQLSERVER ? "@" : "p_";
            List<string> argList = new List<string>();
            List<string> whereClause = new List<string>();
            List<string> updateList = new List<string>();
            string DBNAME = "";
            string TABLENAME = "";

            foreach (CustomField item in customField)
            {
                DBNAME = item.DbName;
                TABLENAME = item.TableName;
                spName = item.SpName;
                // On SQL Server a length of -1 becomes MAX, so varchar with -1 gives varchar(MAX).
                // DB2 keeps -1 as written.
                string length = _dbVersion == Enums.DBVersion.SQLSERVER && item.length == "-1" ? "MAX" : item.length;
                if (item.IsCustom)
                {
                    if (item.MethodFamily == Enums.MethodType.DELETE || item.MethodFamily == Enums.MethodType.SELECT)
                    {
                        // The length is left off when it is empty or the type is integer in any
                        // case. Qty typed INTEGER with length 4 on DB2 gives p_Qty INTEGER; Name
                        // typed varchar with length 50 on SQL Server gives @Name varchar(50).
                        argList.Add(paramPrefix + item.Name + " " + item.DBDataType + (!string.IsNullOrEmpty(length) && item.DBDataType.ToLower() != "integer" ? "(" + length + ")" : ""));
                    }
                }
                // Update methods take every field as a parameter, custom or not, because the set
                // list below can name non-custom columns too.
                if (item.MethodFamily == Enums.MethodType.UPDATE)
                    argList.Add(paramPrefix + item.Name + " " + item.DBDataType + (!string.IsNullOrEmpty(length) && item.DBDataType.ToLower() != "integer" ? "(" + length + ")" : ""));

                // A field joins the clauses when it is not a primary key or when it is nullable.
                // Only custom fields join the where clause, while the set list takes all of them.
                if (!item.PK || item.Nullable)
                {
                    if (item.IsCustom)
                    {
                        // SQL Server names are bracketed, as in [Name] = @Name; DB2 names are
                        // bare, as in Name = p_Name.
                        if (_dbVersion == Enums.DBVersion.SQLSERVER) // MS SQL SERVER 
                            whereClause.Add("[" + item.Name + "] = " + paramPrefix + item.Name + "");
                        else if (_dbVersion == Enums.DBVersion.DB2)
                            whereClause.Add("" + item.Name + " = " + paramPrefix + item.Name + "");
                    }

                    if (_dbVersion == Enums.DBVersion.SQLSERVER) // MS SQL SERVER 
                        updateList.Add("[" + item.Name + "] = " + paramPrefix + item.Name + "");
                    else if (_dbVersion == Enums.DBVersion.DB2)
                        updateList.Add("" + item.Name + " = " + paramPrefix + item.Name + "");
                }
            }

            // Without a procedure name on the last field, the procedure-name token stays in the
            // text.
            if (!string.IsNullOrEmpty(spName))
                spTemplate = spTemplate.Replace(Substitutes.CUSTOM_STORED_PROC_NAME, spName);

            // Parameters are joined with commas, where terms with and, and set items with a comma
            // and space. Two custom fields A and B on SQL Server give [A] = @A and [B] = @B. An
            // empty list yields an empty string, which still removes the token.
            spTemplate = spTemplate.Replace(Substitutes.CUSTOM_STORED_PROC_PARAMS, String.Join(",", argList.ToArray()));
            spTemplate = spTemplate.Replace(Substitutes.CUSTOM_STORED_PROC_WHERE_CLAUSE, String.Join(" and ", whereClause.ToArray()));
            // The database and table name tokens are replaced even when empty. Unlike in
            // ProcessTemplate, the table name is used as given, with no capitalising or
            // underscores.
            spTemplate = spTemplate.Replace(Substitutes.DBNAME, DBNAME);
            spTemplate = spTemplate.Replace(Substitutes.TABLE_NAME, TABLENAME);
                               spTemplate = spTemplate.Replace(Substitutes.UPDATE_SET_LIST, String.Join(", ",updateList.ToArray()));
            if (!string.IsNullOrEmpty(schema))
                spTemplate = spTemplate.Replace(Substitutes.SCHEMA, schema + ".");
            else
                spTemplate = spTemplate.Replace(Substitutes.SCHEMA, schema);

            // Uses the shared column list last set during GenerateSP, not anything in the field
            // list.
            if (!string.IsNullOrEmpty(selectColumnList))
                spTemplate = spTemplate.Replace(Substitutes.SELECTPARAM, selectColumnList);
            return spTemplate;
        }

        /// <summary>
        /// With no subscribers the event is null and the message is dropped.
        /// </summary>
        private void FireStatusMessage(String message)
        {
            if (StatusMessageUpdate != null)
                StatusMessageUpdate(new StatusArg(message));
        }

    }

    /// <summary>
    /// Carries one status text from FireStatusMessage to subscribers of StatusMessageUpdate.
    /// </summary>
    public class StatusArg : EventArgs
    {
        public string StatusMessage { get; set; }

        public StatusArg(string _message)
        {
            StatusMessage = _message;
        }

    }
}
