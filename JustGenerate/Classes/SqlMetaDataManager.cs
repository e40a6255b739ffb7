/*
 * Reads SQL Server catalog metadata from the INFORMATION_SCHEMA views and turns it into table name
 * lists, field arrays and the pieces of stored procedure text. Each query opens its own connection
 * from Settings.Default.SqlServerConnection and only looks at rows in that connection's database.
 * The two column queries join COLUMNS to the table's constraints, so a column can come back on
 * several rows. Their readers go to private builders that keep the first row for each column name.
 * The version given to the constructor is kept apart from the version passed to each call:
 * CreateSPStructure and GetDataTypeLength read the stored one in places and the argument
 * elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using JustGenerate.Constants;
using System.Windows.Forms;
using JustGenerate.Interfaces;
using System.Data;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    public class SqlMetaDataManager : IMetaData
    {

        /// <summary>
        /// Version fixed at construction; it decides the DB2 select list and whether a length of -1
        /// becomes MAX.
        /// </summary>
        private JustGenerate.Constants.Enums.DBVersion _dbVersion;
        /// <summary>
        /// SqlConnection.Database gives the catalog named in the connection string when the
        /// connection is not open; this connection is never opened.
        /// </summary>
        public string DbName
        {
            get
            {
                using (SqlConnection conn = new SqlConnection(Settings.Default.SqlServerConnection))
                {
                    return conn.Database;
                }
            }
        }

        /// <summary>
        /// Lengths above this are left out of generated types; e.g. 2147483647 gives no length,
        /// while 100 gives (100).
        /// </summary>
        private int SQL_SERVER_MAX_DATATYPE_LENGTH = 8000;

        /// <summary>
        /// Only the stored version is set here; each query method still takes its own version
        /// argument.
        /// </summary>
        public SqlMetaDataManager(JustGenerate.Constants.Enums.DBVersion dbVersion)
        {
            _dbVersion = dbVersion;
        }

        /// <summary>
        /// Query catalog tables to return names of all tables
        /// </summary>
        /// <returns>List of all tables in database</returns>
        public string[] GetDBTables(Enums.DBVersion dBVersion)
        {
            // Stays null unless the SQLSERVER branch gets a reader, so any other version makes the
            // method return null.
            List<string> tables = null;

            if (dBVersion == Enums.DBVersion.SQLSERVER)
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(Settings.Default.SqlServerConnection))
                    {
                        conn.Open();
                        // The catalog parameter ties the query to the connected database, and the
                        // BASE TABLE filter leaves out views.
                        SqlCommand sqlCommand = new SqlCommand("Select table_name from INFORMATION_SCHEMA.tables where table_catalog = @catalog and TABLE_TYPE='BASE TABLE'", conn);
                        sqlCommand.Parameters.AddWithValue("@catalog", conn.Database);

                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        if (reader != null)
                        {
                            tables = new List<string>();
                            while (reader.Read())
                            {
                                var newTable = reader.GetString(0);
                                // Any name containing "sysdiagrams" in any letter case is skipped,
                                // e.g. "SysDiagrams".
                                if (newTable.ToLower().Contains("sysdiagrams") == false)
                                {
                                    tables.Add(newTable);
                                }
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // A SqlException is logged and turned into an ApplicationException for the
                    // caller; it is not shown here.
                    ExceptionLogger.LogException(ex);
                    throw new ApplicationException(String.Format("No database connection"));
                }
                catch (Exception ex)
                {
                    // Any other error is shown and logged, and the method goes on to return
                    // whatever list exists at that point.
                    MessageBox.Show(ex.Message);
                    ExceptionLogger.LogException(ex);
                }
            }
            if (tables != null)
            {
                return tables.ToArray();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the parts of a table's stored procedure text, or null for any version other than
        /// SQLSERVER and after a shown and logged error.
        /// </summary>
        public JustGenerate.Data.SPStructure GetSPStructureFromTableStructure(string tableName, Enums.DBVersion dBVersion)
        {
            JustGenerate.Data.SPStructure result = null;

            try
            {
                switch (dBVersion)
                {
                    case Enums.DBVersion.SQLSERVER:
                        using (SqlConnection conn = new SqlConnection(Settings.Default.SqlServerConnection))
                        {
                            conn.Open();
                            // Joins each column to its constraints on this table. A column in
                            // several constraints yields several rows, which CreateSPStructure
                            // removes by name. IsIdentity is 1 for identity columns. Rows are in
                            // descending column name order, and a column's PRIMARY KEY row comes
                            // before its FOREIGN KEY and CHECK rows.
                            SqlCommand sqlCommand = new SqlCommand(
                                                                @"SELECT distinct cols.COLUMN_NAME as COLNAME, cols.DATA_TYPE, cols.CHARACTER_MAXIMUM_LENGTH, tabConst.CONSTRAINT_TYPE as COLUMN_KEY, COLUMNPROPERTY( OBJECT_ID(QUOTENAME(cols.TABLE_SCHEMA) + '.' + QUOTENAME(cols.TABLE_NAME)),cols.COLUMN_NAME,'IsIdentity') as IsIdentity FROM INFORMATION_SCHEMA.COLUMNS cols left join INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE colUsage on cols.COLUMN_NAME = colUsage.COLUMN_NAME and colUsage.TABLE_NAME = @tableName and colUsage.TABLE_CATALOG = @catalog left join INFORMATION_SCHEMA.TABLE_CONSTRAINTS tabConst on tabConst.CONSTRAINT_NAME = colUsage.CONSTRAINT_NAME and tabConst.TABLE_NAME = @tableName and tabConst.TABLE_CATALOG = @catalog WHERE cols.TABLE_NAME = @tableName and cols.TABLE_CATALOG = @catalog order by COLNAME desc, COLUMN_KEY desc", conn);
                            // A null table name becomes DBNull; a comparison with NULL matches
                            // nothing, so the reader has no rows and the lists in the result stay
                            // empty.
                            sqlCommand.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                            sqlCommand.Parameters.AddWithValue("@catalog", conn.Database);
                            SqlDataReader reader =
                                sqlCommand.ExecuteReader();
                            // The null result is passed in only so that CreateSPStructure can
                            // replace it with a new structure.
                            result = CreateSPStructure(reader, dBVersion, result, tableName);
                            // DBNAME is set here rather than in CreateSPStructure, because only
                            // this method holds the connection.
                            result.DBNAME = conn.Database;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            return result;

        }


        /// <summary>
        /// Query catalog tables to return the fields of a table with their name, type, length, key and nullable status.
        /// </summary>
        /// <param name="tableName">Name of the table to inspect.</param>
        /// <param name="dbVersion">Database type to query.</param>
        /// <returns>Collection of Database Fields</returns>
        public JustGenerate.Data.Field[] GetFieldsFromTableStructure(String tableName, JustGenerate.Constants.Enums.DBVersion dbVersion)
        {
            // Stays null for any version other than SQLSERVER or if the query fails before the
            // builder runs.
            List<JustGenerate.Data.Field> result = null;
            try
            {
                switch (dbVersion)
                {
                    case Enums.DBVersion.SQLSERVER:
                        using (SqlConnection conn = new SqlConnection(Settings.Default.SqlServerConnection))
                        {
                            conn.Open();
                            // The columns come back in the order name, type, maximum length,
                            // nullable and constraint type; CreateFieldCollection reads them by
                            // these positions.
                            SqlCommand sqlCommand = new SqlCommand(
                                @"SELECT distinct cols.COLUMN_NAME as COLNAME, cols.DATA_TYPE as DATA_TYPE, cols.CHARACTER_MAXIMUM_LENGTH as CHARACTER_MAXIMUM_LENGTH,cols.IS_NULLABLE IS_NULLABLE, tabConst.CONSTRAINT_TYPE as COLUMN_KEY FROM INFORMATION_SCHEMA.COLUMNS cols left join INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE colUsage on cols.COLUMN_NAME = colUsage.COLUMN_NAME and colUsage.TABLE_NAME = @tableName and colUsage.TABLE_CATALOG = @catalog left join INFORMATION_SCHEMA.TABLE_CONSTRAINTS tabConst on tabConst.CONSTRAINT_NAME = colUsage.CONSTRAINT_NAME and tabConst.TABLE_NAME = @tableName and tabConst.TABLE_CATALOG = @catalog WHERE cols.TABLE_NAME = @tableName and cols.TABLE_CATALOG = @catalog order by COLNAME desc, COLUMN_KEY desc", conn);
                            sqlCommand.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);
                            sqlCommand.Parameters.AddWithValue("@catalog", conn.Database);

                            SqlDataReader reader =
                                sqlCommand.ExecuteReader();
                            result = CreateFieldCollection(reader, result);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            // After an error, which was shown and logged, or for any version but SQLSERVER the
            // result is null.
            return result != null ? result.ToArray() : null;
        }

        /// <summary>
        /// Builds one Field for each distinct column name, in the reader's descending name order.
        /// The incoming list is ignored and replaced by a new one when the reader is not null.
        /// </summary>
        private List<JustGenerate.Data.Field> CreateFieldCollection(IDataReader reader, List<JustGenerate.Data.Field> result)
        {
            if (reader != null)
            {
                // Names already turned into a Field; a later row for the same column is skipped.
                List<string> columnNames = new List<string>();
                string columnName = null;

                result = new List<JustGenerate.Data.Field>();
                while (reader.Read())
                {
                    // If the name column is null, the name from the previous row is kept for the
                    // duplicate check.
                    if (!reader.IsDBNull(0))
                    {
                        columnName = reader.GetString(0);
                    }

                    if (!columnNames.Contains(columnName))
                    {
                        if (!reader.IsDBNull(0))
                        {
                            columnNames.Add(reader.GetString(0));
                        }
                        // The name is lower-cased and nullable is true only for "YES". A length is
                        // kept only up to 8000: varchar(50) gives "50", varchar(max) reports -1
                        // and gives "-1", and int has no length and gives null.
                        Data.Field field = new Data.Field(reader.GetString(0).ToLower(),
                                 reader.GetString(1),
                                 ((!reader.IsDBNull(2) && reader.GetInt32(2) <= this.SQL_SERVER_MAX_DATATYPE_LENGTH) ? (reader.GetInt32(2)).ToString() : null),
                                 (reader.GetString(3) == "YES"));
                        // PK and FK come only from the first row kept for the column. A column in
                        // both a primary and a foreign key gets its PRIMARY KEY row first.
                        if (!reader.IsDBNull(4))
                        {
                            string columnKey = reader.GetString(4);
                            if (columnKey == "PRIMARY KEY")
                                field.PK = true;
                            else
                                field.PK = false;

                            if (columnKey == "FOREIGN KEY")
                                field.FK = true;
                            else
                                field.FK = false;
                        }
                        result.Add(field);
                    }
                }
            }
            return result;
        }

        private JustGenerate.Data.SPStructure CreateSPStructure(IDataReader reader, Enums.DBVersion dBVersion, JustGenerate.Data.SPStructure result, string tableName)
        {
            List<string> paramList = null;
            List<string> insertColumnNameList = null;
            List<string> paramValueList = null;
            List<string> allFieldsList = null;

            // Set when any primary key column is also an identity; it drives HasIdentity and
            // clears SetIdentityClause when false.
            bool hasIdentityResult = false;

            if (reader != null)
            {
                string paramDelim = null;

                // The prefix for parameter names: "@" for SQL Server and "p_" for DB2. Any other
                // version leaves it null, and String.Format writes null as empty text.
                switch (dBVersion)
                {
                    case Enums.DBVersion.SQLSERVER:
                        paramDelim = "@";
                        break;
                    case Enums.DBVersion.DB2:
                        paramDelim = "p_";
                        break;
                    default:
                        break;
                }

                paramList = new List<string>();
                insertColumnNameList = new List<string>();
                paramValueList = new List<string>();
                allFieldsList = new List<string>();

                result = new JustGenerate.Data.SPStructure();

                // Column names already handled, so that the extra constraint rows of a column add
                // nothing.
                List<string> cNames = new List<string>();
                string cName;


                while (reader.Read())
                {
                    string columnKey = null;
                    cName = null;

                    //Create select list given all columns
                    if (!reader.IsDBNull(0))
                    {
                        cName = reader.GetString(0);
                    }

                    // A column's first row decides its handling; a PRIMARY KEY row is read before
                    // the column's FOREIGN KEY and CHECK rows.
                    if (!cNames.Contains(cName))
                    {
                        //has there been a casting or datetime normalisation for DB2 projects?
                        //setup a field list that allows for casting of fields from varchar to date e.g
                        if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            // For DB2, date, time and timestamp columns are wrapped, e.g. CREATED
                            // becomes "TIMESTAMP_ISO(CREATED) as CREATED". For SQL Server this
                            // list stays empty, so SelectList is never set below.
                            if (reader.GetString(1).ToLower() == "date" ||
                                reader.GetString(1).ToLower() == "time" ||
                                reader.GetString(1).ToLower() == "timestamp")
                            {
                                allFieldsList.Add(string.Format("TIMESTAMP_ISO({0}) as {0}", reader.GetString(0)));
                            }
                            else
                            {
                                allFieldsList.Add(string.Format("{0}", reader.GetString(0)));
                            }
                        }


                        // The column is recorded before its key is read, so its later rows are
                        // skipped.
                        if (!reader.IsDBNull(0))
                        {
                            cNames.Add(reader.GetString(0));
                        }

                        if (!reader.IsDBNull(3))
                        {
                            columnKey = reader.GetString(3);

                            if (columnKey == "PRIMARY KEY")
                            {
                                // If several columns are primary keys, each one overwrites these
                                // fields, and the last column read wins. Rows come in descending
                                // name order, so that is the key column with the lowest name.
                                result.PKParam = String.Format("{2}{0} {1}", Helper.CapitaliseFirstChar(reader.GetString(0)), reader.GetString(1), paramDelim);


                                if (dBVersion == Enums.DBVersion.SQLSERVER)
                                {
                                    // SQL Server brackets the column, giving "[Id] = @Id" with the
                                    // name as Helper.CapitaliseFirstChar returns it.
                                    // SCOPE_IDENTITY() returns the new key after an insert.
                                    result.PKWhereClause = String.Format("[{0}] = {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), paramDelim);
                                    result.SetIdentityClause = String.Format("SET {1}{0} = {2};", Helper.CapitaliseFirstChar(reader.GetString(0)), paramDelim, "SCOPE_IDENTITY()");
                                }
                                else if (dBVersion == Enums.DBVersion.DB2)
                                {
                                    result.PKWhereClause = String.Format("{0} = {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), paramDelim);
                                    result.SetIdentityClause = String.Format("VALUES Identity_val_Local() INTO {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), paramDelim);
                                }
                                // PKID keeps the column name unchanged, without the capitalising
                                // used in the clauses above.
                                result.PKID = reader.GetString(0);

                            }

                        }

                        // IsIdentity is 1 only for identity columns. Such a key becomes an output
                        // parameter and is left out of the insert and update lists, because the
                        // database assigns it.
                        if (columnKey == "PRIMARY KEY" && !reader.IsDBNull(4) && reader.GetInt32(4) == 1)
                        {
                            //Primary key is also an identity
                            hasIdentityResult = true;

                            if (dBVersion == Enums.DBVersion.SQLSERVER)
                            {
                                // Unlike the input parameters below, the 8000 limit is not applied
                                // here; a length of -1 still becomes (MAX).
                                paramList.Add(
                                String.Format("{3}{0} {1}{2} OUTPUT",
                                              reader.GetString(0),
                                              reader.GetString(1),
                                              (!reader.IsDBNull(2) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : ""),
                                              paramDelim));
                            }
                            else if (dBVersion == Enums.DBVersion.DB2)
                            {
                                // DB2 uses INOUT for the identity key, and the type takes a length
                                // only when Db2LengthSpecificExclusionList allows it.
                                paramList.Add(
                                   String.Format("INOUT {3}{0} {1}{2}",
                                                 reader.GetString(0),
                                                 reader.GetString(1),
                                                 (!reader.IsDBNull(2) && Db2LengthSpecificExclusionList(reader.GetString(1).ToLower()) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : ""),
                                                 paramDelim));
                            }
                        }
                        else
                        {
                            // Every other column, including a primary key that is not an identity,
                            // is inserted and updated through a parameter of the same name.
                            insertColumnNameList.Add(reader.GetString(0));
                            paramValueList.Add(string.Format("{1}{0}", reader.GetString(0), paramDelim));
                            if (dBVersion == Enums.DBVersion.SQLSERVER)
                            {
                                // E.g. Name varchar(50) gives "@Name varchar(50)", and
                                // nvarchar(max) gives "(MAX)" because -1 passes the 8000 test.
                                paramList.Add(String.Format("{3}{0} {1}{2}",
                                                                    reader.GetString(0),
                                                                    reader.GetString(1),
                                                                    (!reader.IsDBNull(2) && reader.GetInt32(2) <= this.SQL_SERVER_MAX_DATATYPE_LENGTH ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : ""),
                                                                    paramDelim));
                            }
                            else if (dBVersion == Enums.DBVersion.DB2)
                            {
                                // DB2 marks inputs IN and applies both the 8000 limit and the list
                                // of types that take no length; e.g. an integer column gives "IN
                                // p_QTY integer".
                                paramList.Add(
                                    String.Format("IN {3}{0} {1}{2}",
                                                  reader.GetString(0),
                                                  reader.GetString(1),
                                                  (!reader.IsDBNull(2) && reader.GetInt32(2) <= this.SQL_SERVER_MAX_DATATYPE_LENGTH && Db2LengthSpecificExclusionList(reader.GetString(1).ToLower()) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : ""),
                                                  paramDelim));
                            }
                        }

                    }
                }

                // Without an identity key the clause is emptied, so a SCOPE_IDENTITY or
                // Identity_val_Local clause set by a non-identity primary key is not used.
                if (hasIdentityResult == false)
                {
                    result.SetIdentityClause = "";
                }

                result.HasIdentity = hasIdentityResult;

                // Parameters are joined with a bare comma; with no columns ParamList is left
                // unset.
                if (paramList.Count > 0)
                {
                    result.ParamList = String.Join(",", paramList.ToArray());
                }

                result.TableName = tableName;

                if (allFieldsList.Count > 0)
                {
                    result.SelectList = String.Join(", ", allFieldsList.ToArray());
                }

                //Create Update clause
                List<string> updateClause = new List<string>();

                // With no columns to insert, the insert, update and value lists are left unset.
                if (insertColumnNameList.Count > 0)
                {

                    if (dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        // Join and wrap give bracketed names, e.g. Name and Qty become
                        // "[Name],[Qty]".
                        result.InsertColumnNameList = String.Join("],[", insertColumnNameList.ToArray());
                        result.InsertColumnNameList = "[" + result.InsertColumnNameList + "]";
                        //Create Update clause

                        for (int i = 0; i < insertColumnNameList.Count; i++)
                        {
                            // Each SET item is "[Col] = @Col", using the capitalised name on both
                            // sides.
                            updateClause.Add(String.Format("[{0}] = {1}{0}", Helper.CapitaliseFirstChar(insertColumnNameList[i]), paramDelim));
                        }
                    }

                    else if (dBVersion == Enums.DBVersion.DB2)
                    {
                        result.InsertColumnNameList = String.Join(",", insertColumnNameList.ToArray());
                        //Create Update clause

                        for (int i = 0; i < insertColumnNameList.Count; i++)
                        {
                            // DB2 names are not bracketed, e.g. "Qty = p_Qty" with the capitalised
                            // name.
                            updateClause.Add(String.Format("{0} = {1}{0}", Helper.CapitaliseFirstChar(insertColumnNameList[i]), paramDelim));
                        }
                    }
                    result.UpdateSetList = String.Join(", ", updateClause.ToArray());
                    // Values follow the same order as the insert column names, so the two lists
                    // line up position by position.
                    result.ParamValueList = String.Join(", ", paramValueList.ToArray());

                }
            }
            return result;
        }

        /// <summary>
        /// Turns a catalog length into the text put in parentheses. Under a SQL Server constructor
        /// version, -1 gives "MAX"; any other value, e.g. 50, gives "50".
        /// </summary>
        private string GetDataTypeLength(int length)
        {
            if (length == -1 && _dbVersion == JustGenerate.Constants.Enums.DBVersion.SQLSERVER)
            {
                return "MAX";
            }
            else
            {
                return length.ToString();
            }
        }

        /// <summary>
        /// Returns true when a DB2 type may take a length, e.g. "varchar", and false for the listed
        /// types such as "integer" or "timestamp". Callers pass the type in lower case to match
        /// these cases.
        /// </summary>
        private bool Db2LengthSpecificExclusionList(string datatype)
        {
            var result = true;

            switch (datatype)
            {
                case "smallint":
                    result = false;
                    break;
                case "clob":
                    result = false;
                    break;
                case "dbclob":
                    result = false;
                    break;
                case "bigint":
                    result = false;
                    break;
                case "real":
                    result = false;
                    break;
                case "double":
                    result = false;
                    break;
                case "integer":
                    result = false;
                    break;
                case "date":
                    result = false;
                    break;
                case "time":
                    result = false;
                    break;
                case "timestamp":
                    result = false;
                    break;

                default: break;
            }
            return result;

        }
    }
}
