/*
 * Saves and loads code-generation project files as XML through Windows Forms file dialogs. Save
 * fills a copy of the ProjectSettings template resource: for each generation item and custom
 * method it clones a template child node, then removes the templates, and it writes the chosen
 * options as attributes. Open checks the chosen file against ProjectSettings.xsd, reads the same
 * attributes back into a ProjectSettings object, rebuilds custom-method fields from live table
 * metadata and then calls Verify. Verify checks a SQL Server project's tables and custom-method
 * columns against the database, drops missing ones from the array and dictionary it is given, and
 * returns warning text. Attribute names have to match across Save, Open and the schema, or reading
 * them back fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MySqlStoredProcGenerator.Data;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml;
using JustGenerate.Data;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using JustGenerate.Constants;
using static JustGenerate.Constants.Enums;
using JustGenerate.Properties;
using JustGenerate.Interfaces;

namespace JustGenerate.Classes
{

    public class ProjectManager
    {
        /// <summary>
        /// Picks the metadata manager that Open uses to rebuild custom fields, apart from the
        /// dbVersion read from the file.
        /// </summary>
        private DBVersion _dbVersion;
        public ProjectManager(DBVersion dbVersion)
        {
            _dbVersion = dbVersion;
        }

        public void New()
        {
            
        }

        /// <summary>
        /// Asks for a file name, builds the whole project XML in memory and writes it in one Save
        /// call. It returns the bare file name, so a path ending in Projects\Sales.xml gives
        /// "Sales.xml". The same name is stored as the description name, which Open reads back as
        /// CurrentProject.
        /// </summary>
        public string Save(bool businessLayer,
                            bool dataAccess,
                            bool businessObjects,
                            GenerationItem[] objectsToGen,
                            CRUDOptions crudOptions,
                            bool adoTransaction,
                            bool wcfLayer, 
                            string  nameSpace,
                            DotNetVersion dotNetVersion, 
                            DBVersion dbVersion, 
                            Dictionary<string, List<CustomField>> customMethods,
                            bool loggingException,
                            bool autoUpdateServer,
                            string tableSchema,
                            string currentProject)
        {
            string currentProjectName = null;
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                string filePath = Settings.Default.GenerationWritePath + @"\Projects\";
                sfd.OverwritePrompt = true;                                
                sfd.InitialDirectory = filePath;
                // Fills in the current project name so that saving again offers the same file, and
                // OverwritePrompt asks before that file is replaced.
                sfd.FileName = currentProject;
                sfd.Filter = "Just Project(*.xml)|*.xml|All Files|*.*";

                DialogResult result = sfd.ShowDialog();
                if (result == DialogResult.OK && !String.IsNullOrEmpty(sfd.FileName))
                {
                    XmlWriter xmlProject = null;
                    try
                    {
                        // Whether the build succeeds or fails, the finally block flushes and
                        // closes this writer.
                        xmlProject = XmlWriter.Create(sfd.FileName);

                        XmlDocument xmlEndProduct = new XmlDocument();
                        // Every element and attribute set below must already exist in the template
                        // resource. Otherwise the indexer returns null, the assignment throws, and
                        // the catch reports a save failure.
                        xmlEndProduct.LoadXml(Resources.ProjectSettings);
                        xmlEndProduct.DocumentElement["description"].Attributes["name"].Value =
                            new FileInfo(sfd.FileName).Name;

                        currentProjectName = new FileInfo(sfd.FileName).Name;

                        //db version
                        xmlEndProduct.DocumentElement["dbVersion"].Attributes["name"].Value = 
                            dbVersion.ToString();

                        // Only SQL Server projects store a connection string. Other versions keep
                        // the template's value, and Verify makes no database checks for them.
                        if (dbVersion == DBVersion.SQLSERVER)
                        {
                            xmlEndProduct.DocumentElement["connectionString"].Attributes["value"].Value =                            
                            Settings.Default.SqlServerConnection;
                        }                        

                        //generation items
                        XmlNode genNode;
                        XmlNode topNode = xmlEndProduct.DocumentElement["GenerationObjects"];
                        foreach (GenerationItem item in objectsToGen)
                        {
                            // The first child is the template. Clones are appended after it, so
                            // FirstChild stays the template for the whole loop and is removed only
                            // afterwards. With no items, the section ends up empty.
                            genNode = topNode.FirstChild.Clone();
                            genNode.Attributes["table"].Value = item.Item.ToString();
                            genNode.Attributes["name"].Value = item.ObjectName.ToString();
                            topNode.AppendChild(genNode);                            
                        }
                        //delete template node
                        topNode.RemoveChild(topNode.FirstChild);

                        //customMethods
                        XmlNode customMethodsNode;
                        XmlNode topCustomNode = xmlEndProduct.DocumentElement["CustomMethods"];
                        XmlNode fieldsNode;
                        foreach (KeyValuePair<string, List<CustomField>> customMethod in customMethods)
                        {
                            // Each method is built from a clone of the template method node, and
                            // that clone's Fields child serves as the template for its fields.
                            customMethodsNode = topCustomNode.FirstChild.Clone();
                            customMethodsNode.Attributes["name"].Value = customMethod.Key;
                            foreach (CustomField field in customMethod.Value)
                            {
                                // A fresh copy of the template Fields element is made for each
                                // field. The template stays the method's first child until the
                                // removal after the loop, so a method with an empty field list is
                                // saved with its name and no fields.
                                fieldsNode = customMethodsNode["Fields"].Clone();
                                fieldsNode.Attributes["isCustom"].Value = field.IsCustom.ToString();
                                fieldsNode.Attributes["spName"].Value = field.SpName.ToString();
                                fieldsNode.Attributes["dbName"].Value = field.DbName.ToString();
                                fieldsNode.Attributes["tableName"].Value = field.TableName.ToString();
                                fieldsNode.Attributes["fieldName"].Value = field.Name;
                                customMethodsNode.AppendChild(fieldsNode);   
                             }
                            //delete field template field node
                            customMethodsNode.RemoveChild(customMethodsNode.FirstChild);
                            // The method is appended after the template method node, so
                            // topCustomNode.FirstChild is still the template when the loop ends.
                            topCustomNode.AppendChild(customMethodsNode);
                        }
                        //delete template
                        topCustomNode.RemoveChild(topCustomNode.FirstChild);

                        //settings
                        XmlNode settingsNode = xmlEndProduct.DocumentElement["Settings"];
                        // Booleans are written through ToString as "True" or "False" and enums by
                        // name, the forms Boolean.Parse and Enum.Parse accept in Open. The crud
                        // keys map crudUpdate to Modify, crudSelect to GetAll and crudSelectId to
                        // GetById, and Open uses the same mapping.
                        settingsNode.Attributes["namespacename"].Value = nameSpace;
                        settingsNode.Attributes["dotnetversion"].Value = dotNetVersion.ToString();
                        settingsNode.Attributes["businesslayer"].Value = businessLayer.ToString();
                        settingsNode.Attributes["businessobjects"].Value = businessObjects.ToString();
                        settingsNode.Attributes["dataaccess"].Value = dataAccess.ToString();
                        settingsNode.Attributes["adotransaction"].Value = adoTransaction.ToString();
                        settingsNode.Attributes["wcflayer"].Value = wcfLayer.ToString();
                        settingsNode.Attributes["crudAdd"].Value = crudOptions.Add.ToString();
                        settingsNode.Attributes["crudUpdate"].Value = crudOptions.Modify.ToString();
                        settingsNode.Attributes["crudDelete"].Value = crudOptions.Delete.ToString();
                        settingsNode.Attributes["crudSelect"].Value = crudOptions.GetAll.ToString();
                        settingsNode.Attributes["crudSelectId"].Value = crudOptions.GetById.ToString();
                        settingsNode.Attributes["custom"].Value = crudOptions.Custom.ToString();
                        settingsNode.Attributes["autoUpdateSP"].Value = autoUpdateServer.ToString();
                        settingsNode.Attributes["logging"].Value = loggingException.ToString();

                        // A null or empty schema is stored as an empty string, so the attribute
                        // always carries a value when Open reads it.
                        if (!string.IsNullOrEmpty(tableSchema))
                        {
                            settingsNode.Attributes["tableSchema"].Value = tableSchema;
                        }
                        else
                        {
                            settingsNode.Attributes["tableSchema"].Value = string.Empty;
                        }
                        
                        //write file
                        xmlEndProduct.Save(xmlProject);
                        
                    }
                    catch (Exception)
                    {
                        // Any failure while building or writing ends here. Unlike Open, Save does
                        // not rethrow it, and the caller only sees a null name.
                        MessageBox.Show("Problem saving project");
                        currentProjectName = null;
                    }
                    finally
                    {
                        if (xmlProject != null)
                        {
                            xmlProject.Flush();
                            xmlProject.Close();
                        }                        
                    }
                }
            }

            // This is null when the dialog is cancelled, no file name is given or saving failed.
            return currentProjectName;
        }

        /// <summary>
        /// Returns settings filled from the chosen file. The steps run in order: validate and load,
        /// read the settings, resolve custom fields against the database, then Verify, which may
        /// shrink the generation items and the custom methods before they are returned.
        /// </summary>
        public ProjectSettings Open()
        {
            ProjectSettings projectSettings = null;
            using (OpenFileDialog ofd = new OpenFileDialog())
            {

                string filePath = Settings.Default.GenerationWritePath + @"\Projects\";
                ofd.InitialDirectory = filePath;
                ofd.FileName = "";
                ofd.Filter = "Just Project(*.xml)|*.xml|All Files|*.*";

                DialogResult result = ofd.ShowDialog();
                if (result == DialogResult.OK && !String.IsNullOrEmpty(ofd.FileName))
                {
                 XmlReader xmlProject = null;
                 try
                    {
                    xmlProject = XmlReader.Create(ofd.FileName);
                    // Wraps the plain reader, so the document is checked against the schema while
                    // XmlDocument.Load reads it.
                    XmlValidatingReader xmlReaderVal = new XmlValidatingReader(xmlProject);
                    XmlSchemaCollection xmlSchema = new XmlSchemaCollection();
                    // The schema is installed beside the program and describes elements in no
                    // namespace, as Save writes them.
                    xmlSchema.Add(null, 
                        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectSettings.xsd"));
                    xmlReaderVal.Schemas.Add(xmlSchema);
                    // With a handler attached, schema errors go to the handler instead of being
                    // thrown, so loading goes on after the message. A document missing a required
                    // element or attribute then fails in the reads below, on a null node.
                    xmlReaderVal.ValidationEventHandler += 
                        new ValidationEventHandler(xmlReaderVal_ValidationEventHandler);

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(xmlReaderVal);

                    projectSettings = new ProjectSettings();
                    // Enum.Parse matches the stored name case-sensitively and throws on an unknown
                    // name; the catch reports that and rethrows it.
                    projectSettings.dbVersion = (DBVersion)Enum.Parse(typeof(DBVersion), 
                        xmlDoc.DocumentElement["dbVersion"].Attributes["name"].Value);

                    // Opening a SQL Server project replaces the application's saved connection
                    // setting and persists it, so later sessions and later Save calls use the
                    // file's connection.
                    if (projectSettings.dbVersion == DBVersion.SQLSERVER)
                    {
                        Settings.Default.SqlServerConnection =
                          xmlDoc.DocumentElement["connectionString"].Attributes["value"].Value;   

                        Settings.Default.Save();
                    }

                    XmlNode settingsNode = xmlDoc.DocumentElement["Settings"];
                    projectSettings.adoTransaction = 
                         Boolean.Parse(settingsNode.Attributes["adotransaction"].Value);
                    projectSettings.businessLayer = 
                        Boolean.Parse(settingsNode.Attributes["businesslayer"].Value);
                    projectSettings.businessObjects = 
                        Boolean.Parse(settingsNode.Attributes["businessobjects"].Value);
                    projectSettings.dataAccess = 
                        Boolean.Parse(settingsNode.Attributes["dataaccess"].Value);
                    projectSettings.dotNetVersion = 
                        (DotNetVersion)Enum.Parse(typeof(DotNetVersion), 
                        settingsNode.Attributes["dotnetversion"].Value);
                    projectSettings.nameSpace = 
                        settingsNode.Attributes["namespacename"].Value;
                    projectSettings.wcfLayer = 
                        Boolean.Parse(settingsNode.Attributes["wcflayer"].Value);

                    XmlNode itemsToGenNode = xmlDoc.DocumentElement["GenerationObjects"];
                    List<GenerationItem> genItems = new List<GenerationItem>();
                    foreach (XmlNode genNode in itemsToGenNode.ChildNodes)
                    {
                        // Each loaded item gets true as its third argument; Verify may remove some
                        // of them later.
                        genItems.Add(new GenerationItem(genNode.Attributes["table"].Value,
                            genNode.Attributes["name"].Value, true));
                    }
                    projectSettings.objectsToGen = genItems.ToArray();

                    XmlNode customMethodsNode = xmlDoc.DocumentElement["CustomMethods"];
                    Dictionary <string, List<CustomField>> customMethods
                        = new Dictionary<string, List<CustomField>>();
                    foreach (XmlNode method in customMethodsNode.ChildNodes)
                    {
                        // Dictionary.Add throws on a duplicate method name, which aborts the whole
                        // open through the catch. The entry is created before its fields, so a
                        // method whose fields all fail to resolve still appears with an empty
                        // list.
                        customMethods.Add(method.Attributes["name"].Value, new List<CustomField>());
                        foreach (XmlNode field in method.ChildNodes)
                        {
                           string tableName = field.Attributes["tableName"].Value;
                           string fieldName = field.Attributes["fieldName"].Value;

                           // A metadata manager is built and queried for each field. DB2 or SQL
                           // metadata is chosen from the constructor's version rather than the
                           // version read from the file.
                           IMetaData metaDataMan = null;
                           if (_dbVersion == DBVersion.DB2)
                           {
                               metaDataMan = new DB2MetaDataManager(_dbVersion);
                           }
                           else
                           {
                               metaDataMan = new SqlMetaDataManager(_dbVersion);
                           }

                           Field[] fields = metaDataMan.GetFieldsFromTableStructure(tableName,
                               _dbVersion);
                            Field fieldSearch = null;                                
                            // Linear search by exact, case-sensitive name; the first match wins.
                            for (int i = 0; i < fields.Length; i++)
                            {
                                if (fields[i].Name == fieldName)
                                {
                                    fieldSearch = fields[i];
                                    break;
                                }
                            }
                            // A field whose column is no longer in the table is dropped here with
                            // no message; Verify may report it afterwards.
                            if (fieldSearch != null)
                            {
                                // The field starts from the current column metadata, then takes
                                // its name, table and method from the file and its database name
                                // from the manager.
                                CustomField cFieldSearch = new CustomField(fieldSearch);
                                cFieldSearch.IsCustom = Boolean.Parse(field.Attributes["isCustom"].Value);
                                cFieldSearch.Name = fieldName;
                                cFieldSearch.DbName = metaDataMan.DbName;
                                cFieldSearch.TableName = tableName;
                                cFieldSearch.SpName = method.Attributes["name"].Value;
                                customMethods[method.Attributes["name"].Value].Add(cFieldSearch);
                            }
                        }                                              
                    }

                    projectSettings.customMethods = customMethods;

                    CRUDOptions crudOptions = new CRUDOptions();
                    crudOptions.Add = Boolean.Parse(settingsNode.Attributes["crudAdd"].Value);
                    crudOptions.Delete = Boolean.Parse(settingsNode.Attributes["crudDelete"].Value);
                    crudOptions.GetAll = Boolean.Parse(settingsNode.Attributes["crudSelect"].Value);
                    crudOptions.GetById = Boolean.Parse(settingsNode.Attributes["crudSelectId"].Value);
                    crudOptions.Modify = Boolean.Parse(settingsNode.Attributes["crudUpdate"].Value);  
                    crudOptions.Custom = Boolean.Parse(settingsNode.Attributes["custom"].Value);
                    projectSettings.AutoUpdateServer = Boolean.Parse(settingsNode.Attributes["autoUpdateSP"].Value);
                    projectSettings.Logging = Boolean.Parse(settingsNode.Attributes["logging"].Value);

                    // Save always writes this attribute, as an empty string when no schema was
                    // given.
                    projectSettings.TableSchema = settingsNode.Attributes["tableSchema"].Value;

                    projectSettings.crudOptions = crudOptions;

                    // This is the file name Save stored, such as "Sales.xml", and Save offers it
                    // as the dialog's default next time.
                    projectSettings.CurrentProject = 
                        xmlDoc.DocumentElement["description"].Attributes["name"].Value;
                   
                    // Verify removes missing tables from projectSettings.objectsToGen and their
                    // methods from the custom method dictionary, the same instance stored in
                    // projectSettings.
                    GenerationItem[] verifiedItems = projectSettings.objectsToGen;
                    // Verify reads the tables and fields from the loaded XML, not from
                    // projectSettings, so it also checks fields already dropped above.
                    string warnings = 
                        Verify(xmlDoc, customMethods, ref verifiedItems);
                    projectSettings.objectsToGen = verifiedItems;
                    // The message appears only when Verify removed something or found no database
                    // version.
                    if (!String.IsNullOrEmpty(warnings))
                    {
                        MessageBox.Show("Changes made to the Database produced the following:\n" 
                            + warnings, "Verification Complete");
                    }
                }
                catch (Exception)
                {
                    // The error is shown and rethrown, so callers must catch it. A null result
                    // therefore only means the dialog was cancelled.
                    MessageBox.Show("Problem opening project");
                    throw;
                }
                finally
                {
                    // Closing the inner reader releases the file that the validating reader was
                    // reading through it.
                    if (xmlProject != null)
                        xmlProject.Close();
                }
            }
        }
    
         return projectSettings; 
    }

        /// <summary>
        /// Called for each schema warning or error. It only shows a message and does not stop
        /// loading, so one file can produce several messages.
        /// </summary>
        void xmlReaderVal_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            MessageBox.Show("Not a valid document");
        }

        public void Close()
        {
        }

        /// <summary>
        /// Returns one warning line per removed table or custom method, or an empty string when
        /// nothing changed or the version is not SQL Server. itemsToGenerate is replaced through
        /// ref, and customMethods is edited in place. A failure to open the connection is not
        /// caught here and reaches the caller.
        /// </summary>
        public string Verify(XmlDocument justProjectDoc,
            Dictionary<string, List<CustomField>> customMethods, ref GenerationItem[] itemsToGenerate)
        {
            StringBuilder sb = new StringBuilder();
             string dbVersion =  justProjectDoc.DocumentElement["dbVersion"].Attributes["name"].Value;
            // An empty version name is reported as a missing connection string, while a non-empty
            // unknown name makes Enum.Parse throw.
            if (!string.IsNullOrEmpty(dbVersion))
            {
                DBVersion version = (DBVersion)Enum.Parse(typeof(DBVersion), dbVersion);
                string conn = justProjectDoc.DocumentElement["connectionString"].Attributes["value"].Value;
                if (version == DBVersion.SQLSERVER)
                {
                    using (SqlConnection connection = new SqlConnection(conn))
                    {
                        // One open connection serves every table and column check below.
                        connection.Open();

                        XmlNode generationNode = justProjectDoc.DocumentElement["GenerationObjects"];
                        foreach (XmlNode tableNode in generationNode.ChildNodes)
                        {
                            string tableName = tableNode.Attributes["table"].Value;
                            if (!string.IsNullOrEmpty(tableName))
                            {
                                try
                                {
                                    // The full table list is fetched for each listed table and
                                    // then filtered by name below.
                                    DataTable tables = connection.GetSchema("Tables");
                                    // The table's own columns, one row each, named in COLUMN_NAME.
                                    DataTable columns = connection.GetSchema("Columns", new string[] { null, null, tableName });

                                    DataView tableView = new DataView(tables);
                                    // Single quotes are doubled for the DataView filter syntax, so
                                    // Cust'Data becomes TABLE_NAME='Cust''Data'.
                                    tableView.RowFilter = string.Format("TABLE_NAME='{0}'", tableName.Replace("'", "''"));

                                    // No matching row means the table is missing. Only TABLE_NAME
                                    // is compared, so a table with that name in any schema counts
                                    // as present. For a missing table Orders, the line reads
                                    // "Database table Orders does not exist or was renamed. REMEDY
                                    // : Removed object Orders from items to generate".
                                    if (tableView.Count == 0)
                                    {
                                        sb.AppendLine("Database table " + tableName
                                            + " does not exist or was renamed. REMEDY : Removed object "
                                            + tableName + " from items to generate");
                                        List<GenerationItem> items = new List<GenerationItem>();
                                        // Keeps every item except the missing table. The new array
                                        // replaces the caller's.
                                        for (int i = 0; i < itemsToGenerate.Length; i++)
                                        {
                                            if (itemsToGenerate[i].Item != (object)tableName)
                                            {
                                                items.Add(itemsToGenerate[i]);
                                            }
                                        }
                                        itemsToGenerate = items.ToArray();
                                    }
                                    // Every custom method is scanned for each table, but only
                                    // fields whose tableName equals the current table are checked
                                    // against its columns.
                                    XmlNode customNode = justProjectDoc.DocumentElement["CustomMethods"];
                                    foreach (XmlNode methodNode in customNode.ChildNodes)
                                    foreach (XmlNode fieldNode in methodNode.ChildNodes)
                                    {
                                        string fieldName = fieldNode.Attributes["fieldName"].Value;
                                        string fieldTableName = fieldNode.Attributes["tableName"].Value;
                                        string missingColumn = string.Format("Missing or renamed column {0} in table {1}",
                                            fieldName, fieldTableName);
                                        if (columns != null)
                                        {
                                            if (tableName == fieldTableName)
                                            {
                                                DataView columnView = new DataView(columns);
                                                columnView.RowFilter = string.Format("COLUMN_NAME='{0}'", fieldName.Replace("'", "''"));
                                                if (columnView.Count == 0)
                                                {
                                                    // The text built so far is searched for this
                                                    // column's message, so each missing column is
                                                    // reported and acted on once, for the first method
                                                    // found using it.
                                                    if (!sb.ToString().Contains(missingColumn))
                                                    {
                                                        sb.AppendFormat(missingColumn
                                                            + ". REMEDY : Removed custom method {0}",
                                                            methodNode.Attributes["name"].Value);
                                                        sb.AppendLine();
                                                        // Removes the whole method, not just the field, from
                                                        // the dictionary that Open stores in
                                                        // projectSettings. The XML nodes stay, so later
                                                        // tables still scan them.
                                                        customMethods.Remove(methodNode.Attributes["name"].Value);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A schema or filter failure for one table is shown and
                                    // logged, and the loop goes on to the next table.
                                    MessageBox.Show(ex.Message);
                                    ExceptionLogger.LogException(ex);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                sb.AppendLine("DB Connection string missing");
            }

            return sb.ToString();
        }
    }
}
