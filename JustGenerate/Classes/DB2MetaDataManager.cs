/*
 * Reads table and column metadata from the SQL Server or DB2 system catalogs, using connection
 * strings from application settings, and turns it into a list of table names, an array of Field
 * objects, or an SPStructure of text fragments for generated stored procedures. Each public method
 * opens its own connection and runs one catalog query. The rows come back sorted by column name
 * descending, then by constraint type descending. The reader is then passed to a private builder
 * that keeps the first row seen for each column name. The constructor's version drives DbName,
 * GetDBTables, DB2 date wrapping and the MAX length rule. The per-call version argument picks the
 * query and syntax in the other methods. Most failures are shown in a message box, logged, and
 * turned into a null return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IBM.Data.DB2;
using System.Windows.Forms;
using JustGenerate.Classes;
using JustGenerate.Constants;
using System.Data.SqlClient;
using System.Data;
using JustGenerate.Interfaces;
using JustGenerate.Data;
using JustGenerate.Properties;

namespace JustGenerate.Classes
{
    /// <summary>
    /// Implements IMetaData for both SQL Server and DB2; which catalog is read depends on the
    /// DBVersion values described below.
    /// </summary>
    public class DB2MetaDataManager : IMetaData
    {
        /// <summary>
        /// Fixed at construction. Read by DbName, by GetDBTables, by the DB2 date wrapping in
        /// CreateSPStructure and by GetDataTypeLength, independently of the version arguments the
        /// other methods receive.
        /// </summary>
        private Enums.DBVersion _dbVersion;
        /// <summary>
        /// Lengths above this are treated as having no size, so no length suffix is generated for
        /// them.
        /// </summary>
        private int SQL_SERVER_MAX_DATATYPE_LENGTH = 8000;

        /// <summary>
        /// Only reads the Database name from the connection string; the connection is never opened.
        /// </summary>
        public string DbName
        {
            get
            {
                // Any value other than SQLSERVER falls through to the DB2 connection string.
                if (_dbVersion == Enums.DBVersion.SQLSERVER)
                {
                    using (SqlConnection myConnection = new SqlConnection(Settings.Default.SqlServerConnection))
                    {
                        return myConnection.Database;
                    }
                }
                else
                {
                    using (DB2Connection myConnection = new DB2Connection(Settings.Default.DB2Connection))
                    {
                        return myConnection.Database;
                    }
                }
            }
        }

        /// <summary>
        /// The version given here is stored for the lifetime of the instance; callers still pass a
        /// version to each metadata method, and the two are not checked against each other.
        /// </summary>
        public DB2MetaDataManager(Enums.DBVersion dbVersion)
        {
            _dbVersion = dbVersion;
        }
        /// <summary>
        /// Iterates through all the table in the databse and returns their names
        /// </summary>
        /// <returns></returns>
        public string[] GetDBTables(Enums.DBVersion dBVersion)
        {
            // Stays null unless the DB2 branch reaches a reader. An instance built for SQL Server
            // skips the only branch and returns null, because the test below reads the
            // constructor's version, not the argument.
            List<string> tables = null;
            try
            {
                if (_dbVersion == Enums.DBVersion.DB2)
                {

                    using (DB2Connection myConnection = new DB2Connection(Settings.Default.DB2Connection))
                    {
                        // Opening is the most likely place for a DB2Exception, which the first
                        // catch turns into the connection error.
                        myConnection.Open();

                        #region DB2 specific code
                        // Rows with ownertype 'S' are excluded, leaving tables owned by users.
                        DB2Command myCommand = new DB2Command("select tabname from syscat.tables where ownertype <> 'S'", myConnection);

                        DB2DataReader reader = myCommand.ExecuteReader();
                        // A null reader leaves tables null, so the method returns null rather than
                        // an empty array.
                        if (reader != null)
                        {
                            tables = new List<string>();
                            while (reader.Read())
                            {
                                // Column 0 is tabname; the name is added with its catalog casing,
                                // only the filter test is lowercased.
                                string table = reader.GetString(0);
                                // Tables whose name contains stmg_dbsize_info are left out of the
                                // list, case-insensitively.
                                if (!table.ToLower().Contains("stmg_dbsize_info"))
                                {
                                    tables.Add(table);
                                }
                            }
                        }
                        #endregion
                    }
                }


            }
            catch (DB2Exception db2ex)
            {
                ExceptionLogger.LogException(db2ex);
                // A DB2 error is turned into a "No database connection" exception, while other
                // errors are only shown and logged, returning null.
                throw new ApplicationException("No database connection");
            }
            catch (Exception ex)
            {
                // Non-DB2 failures fall through to the checks below, so the caller sees null, or
                // the names gathered before the failure if the list was already created.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            // A query with no qualifying rows yields an empty array, which callers can tell apart
            // from the null returned on failure.
            if (tables != null)
            {
                return tables.ToArray();
            }
            return null;
        }
        /// <summary>
        /// Creates a data structure which is holds all the necessary details of a stored procedure for a specified table
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public SPStructure GetSPStructureFromTableStructure(string tableName, Enums.DBVersion dBVersion)
        {
            // Remains null when an exception is caught or when dBVersion matches neither case,
            // since the switch has no default.
            SPStructure result = null;
            try
            {
                // The query and parameter syntax follow the argument, not _dbVersion, but
                // CreateSPStructure still reads _dbVersion for its select-list handling.
                switch (dBVersion)
                {
                    case Enums.DBVersion.SQLSERVER: //Sql Server specific code
                        using (SqlConnection myConnection = new SqlConnection(Settings.Default.SqlServerConnection))
                        {
                            myConnection.Open();
                            // A column in several constraints yields several rows; the distinct
                            // does not merge them, so CreateSPStructure keeps only the first row
                            // per column name, and the ordering puts a PRIMARY KEY row first.
                            SqlCommand myCommand = new SqlCommand(
                                "SELECT distinct cols.COLUMN_NAME as COLNAME, " +
                                    "cols.DATA_TYPE, cols.CHARACTER_MAXIMUM_LENGTH, " +
                                    "tabConst.CONSTRAINT_TYPE as COLUMN_KEY, " +
                                    "COLUMNPROPERTY( OBJECT_ID(QUOTENAME(cols.TABLE_SCHEMA) + '.' + QUOTENAME(cols.TABLE_NAME)),cols.COLUMN_NAME,'IsIdentity') as IsIdentity " +
                                "FROM INFORMATION_SCHEMA.COLUMNS cols " +
                                    "left join INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE colUsage on cols.COLUMN_NAME = colUsage.COLUMN_NAME " +
                                    "and colUsage.TABLE_NAME = @tableName and colUsage.TABLE_CATALOG = @catalog " +
                                    "left join INFORMATION_SCHEMA.TABLE_CONSTRAINTS tabConst on tabConst.CONSTRAINT_NAME = colUsage.CONSTRAINT_NAME " +
                                    "and tabConst.TABLE_NAME = @tableName and tabConst.TABLE_CATALOG = @catalog " +
                                 "WHERE cols.TABLE_NAME = @tableName and cols.TABLE_CATALOG = @catalog " +
                                 "order by COLNAME desc, COLUMN_KEY desc",
                                myConnection);
                            // Both the column and constraint joins reuse @tableName and @catalog,
                            // so constraints from other tables with the same column name are not
                            // joined in.
                            myCommand.Parameters.AddWithValue("@tableName", tableName);
                            // The catalog filter keeps same-named tables in other databases out of
                            // the result.
                            myCommand.Parameters.AddWithValue("@catalog", myConnection.Database);


                            SqlDataReader reader = myCommand.ExecuteReader();
                            // The null result is handed in and replaced by a fresh SPStructure
                            // whenever the reader is non-null.
                            result = CreateSPStructure(reader, dBVersion, result, tableName);
                           // add the database name to the structure
                            result.DBNAME = myConnection.Database;
                        }
                        break;

                    case Enums.DBVersion.DB2:
                        using (DB2Connection myConnection = new DB2Connection(Settings.Default.DB2Connection))
                        {
                            myConnection.Open();

                            #region DB2 specific code
                            // The CASE maps DB2's one-letter constraint types to the same text SQL
                            // Server reports. The identity flag is turned into the integer 1 or 0
                            // so CreateSPStructure can read column 4 with GetInt32 for both
                            // databases. The filter is on table name only, with no schema
                            // condition.
                            DB2Command myCommand = new DB2Command(
                                "SELECT distinct cols.COLNAME as COLNAME, " +
                                    "cols.TYPENAME, cols.LENGTH, " +
                                    "CASE tabConst.TYPE WHEN 'P' THEN 'PRIMARY KEY' WHEN 'F' THEN 'FOREIGN KEY' " +
                                    "END as COLUMN_KEY, " +
                                    "case cols.IDENTITY when 'Y' THEN 1 else 0 end as IsIdentity " +
                                "FROM syscat.COLUMNS cols " +
                                    "left join syscat.KEYCOLUSE colUsage on cols.COLNAME = colUsage.COLNAME " +
                                    "and colUsage.TABNAME = ? " +
                                    "left join syscat.TABCONST tabConst on tabConst.CONSTNAME = colUsage.CONSTNAME " +
                                    "and tabConst.TABNAME = ? " +
                                 "WHERE cols.TABNAME = ? " +
                                 "order by COLNAME desc, COLUMN_KEY desc",
                                myConnection);
                            // DB2 binds the three '?' markers by position, so these three
                            // parameters must stay in the order of the markers: KEYCOLUSE,
                            // TABCONST, then COLUMNS. The names given to them do not affect
                            // binding.
                            myCommand.Parameters.Add(new DB2Parameter("usageTableName", tableName));
                            myCommand.Parameters.Add(new DB2Parameter("constTableName", tableName));
                            myCommand.Parameters.Add(new DB2Parameter("colsTableName", tableName));

                            DB2DataReader reader = myCommand.ExecuteReader();
                            result = CreateSPStructure(reader, dBVersion, result, tableName);
                            // add the database name to the structure
                            result.DBNAME = myConnection.Database;
                            #endregion
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // If the failure happens before CreateSPStructure returns, result is still null
                // and that is what the caller gets.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            return result;
        }
        /// <summary>
        /// Iterates through the columns of a table and returns the corresponding array of Field objects
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public Field[] GetFieldsFromTableStructure(string tableName, Enums.DBVersion dbVersion)
        {
            // Null until a builder runs; returned as null on failure, or when the version matches
            // neither case.
            List<Field> fields = null;
            try
            {
                switch (dbVersion)
                {
                    case Enums.DBVersion.SQLSERVER:
                        using (SqlConnection myConnection = new SqlConnection(Settings.Default.SqlServerConnection))
                        {
                            myConnection.Open();

                            // Column order matters because CreateFieldCollection reads by ordinal:
                            // 0 name, 1 type, 2 length, 3 nullable flag, 4 constraint type. SQL
                            // Server reports IS_NULLABLE as YES or NO.
                            SqlCommand myCommand = new SqlCommand(
                                "SELECT distinct cols.COLUMN_NAME as COLNAME, " +
                                                        "cols.DATA_TYPE as DATA_TYPE, " +
                                                        "cols.CHARACTER_MAXIMUM_LENGTH as CHARACTER_MAXIMUM_LENGTH," +
                                                        "cols.IS_NULLABLE IS_NULLABLE, " +
                                                        "tabConst.CONSTRAINT_TYPE as COLUMN_KEY " +
                                                    "FROM INFORMATION_SCHEMA.COLUMNS cols " +
                                                        "left join INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE colUsage on cols.COLUMN_NAME = colUsage.COLUMN_NAME " +
                                                        "and colUsage.TABLE_NAME = @tableName " +
                                                        "and colUsage.TABLE_CATALOG = @catalog " +
                                                        "left join INFORMATION_SCHEMA.TABLE_CONSTRAINTS tabConst on tabConst.CONSTRAINT_NAME = colUsage.CONSTRAINT_NAME " +
                                                        "and tabConst.TABLE_NAME = @tableName " +
                                                        "and tabConst.TABLE_CATALOG = @catalog " +
                                                 "WHERE cols.TABLE_NAME = @tableName and cols.TABLE_CATALOG = @catalog " +
                                                 "order by COLNAME desc, COLUMN_KEY desc",
                                                 myConnection);
                            myCommand.Parameters.AddWithValue("@tableName", tableName);
                            myCommand.Parameters.AddWithValue("@catalog", myConnection.Database);

                            SqlDataReader reader = myCommand.ExecuteReader();

                            // The null list is passed in and replaced with a new list when the
                            // reader is non-null.
                            fields = CreateFieldCollection(reader, fields);
                        }
                        break;

                    case Enums.DBVersion.DB2:
                        using (DB2Connection myConnection = new DB2Connection(Settings.Default.DB2Connection))
                        {
                            myConnection.Open();

                            #region DB2 specific code

                            // The aliases give DB2 the same column layout as the SQL Server query.
                            // DB2's NULLS column holds Y or N, so the StartsWith("Y") test in
                            // CreateFieldCollection works for both YES and Y.
                            DB2Command myCommand = new DB2Command(
                                "SELECT distinct cols.COLNAME as COLNAME, " +
                                                     "cols.TYPENAME as DATA_TYPE, " +
                                                     "cols.LENGTH as CHARACTER_MAXIMUM_LENGTH," +
                                                     "cols.NULLS IS_NULLABLE, " +
                                                 "CASE tabConst.TYPE WHEN 'P' THEN 'PRIMARY KEY' WHEN 'F' THEN 'FOREIGN KEY' END as COLUMN_KEY " +
                                             "FROM syscat.COLUMNS cols " +
                                                 "left join syscat.KEYCOLUSE colUsage on cols.COLNAME = colUsage.COLNAME " +
                                                 "and colUsage.TABNAME = ? " +
                                                 "left join syscat.TABCONST tabConst on tabConst.CONSTNAME = colUsage.CONSTNAME " +
                                                 "and tabConst.TABNAME = ? " +
                                          "WHERE cols.TABNAME = ? " +
                                          "order by COLNAME desc, COLUMN_KEY desc",
                                          myConnection);
                            myCommand.Parameters.Add(new DB2Parameter("usageTableName", tableName));
                            myCommand.Parameters.Add(new DB2Parameter("constTableName", tableName));
                            myCommand.Parameters.Add(new DB2Parameter("colsTableName", tableName));

                            DB2DataReader reader = myCommand.ExecuteReader();

                            fields = CreateFieldCollection(reader, fields);

                            #endregion
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            // An existing table with no matching columns gives an empty array; null means the
            // lookup failed.
            if (fields != null)
            {
                return fields.ToArray();
            }
            return null;
        }


        #region private methods
        /// <summary>
        /// Creates a collection of Fields based on the database table column information
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private List<Field> CreateFieldCollection(IDataReader reader, List<Field> result)
        {
            // For a null reader the incoming result is returned unchanged, which is null for both
            // callers.
            if (reader != null)
            {
                // Names already turned into Fields; used to drop the extra rows a column gets for
                // each additional constraint.
                List<string> columns = new List<string>();
                String tidiedColumnName = null;

                // Replaces whatever list was passed in, so the parameter only supplies the
                // null-reader return value.
                result = new List<Field>();
                while (reader.Read())
                {
                    // tidiedColumnName is not cleared between rows, unlike in CreateSPStructure.
                    if (!reader.IsDBNull(0))
                    {
                        tidiedColumnName = reader.GetString(0);
                    }
                    // When column 0 is null the previous row's name is reused, so such a row is
                    // only added if that name is new.
                    if (!columns.Contains(tidiedColumnName))
                    {
                        // Only non-null names are recorded, so the set never holds null.
                        if (!reader.IsDBNull(0))
                        {
                            columns.Add(reader.GetString(0));
                            
                        }
                        // Example: varchar(50) gives length "50"; a length of 10000, or null,
                        // gives null so no size is generated.
                        Field field = new Field(reader.GetString(0).ToLower(),
                            reader.GetString(1),
                            (!reader.IsDBNull(2) && reader.GetInt32(2)  <= SQL_SERVER_MAX_DATATYPE_LENGTH) ? reader.GetInt32(2).ToString() : null,
                            reader.GetString(3).StartsWith("Y") ? true : false);

                        // PK and FK are only set when a constraint type is present; otherwise they
                        // keep Field's defaults.
                        if (!reader.IsDBNull(4))
                        {
                            // Column 4 is the constraint text, already normalised to PRIMARY KEY
                            // or FOREIGN KEY for DB2 by the query's CASE.
                            string strField = reader.GetString(4);
                            // Example: a column that is both primary and foreign key arrives as
                            // two rows, and the descending key order puts PRIMARY KEY first. Only
                            // that row is kept, so the Field ends up with PK true and FK false.
                            if (strField == "PRIMARY KEY")
                            {
                                field.PK = true;
                            }
                            else
                            {
                                field.PK = false;
                            }
                            if (strField == "FOREIGN KEY")
                            {
                                field.FK = true;
                            }
                            else
                            {
                                field.FK = false;
                            }
                        }

                        // Fields are added in the query's order, which is column name descending,
                        // not table position.
                        result.Add(field);
                    }
                }

            }
            return result;
        }
        /// <summary>
        /// Creates a Stored procedure data structure from th table column metadata
        /// </summary>
        /// <param name="myCommand"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private SPStructure CreateSPStructure(IDataReader reader, Enums.DBVersion dBVersion, SPStructure result, string tableName)
        {
            //stored procedure parameter fromatting - SQL SERVER(@) DB2(p_)
            string parameterLabel = null;

            // These lists stay null only when the reader is null; otherwise each is created below
            // before the loop.
            List<string> spParam = null;
            List<string> insertList = null;
            List<string> parameters = null;
            List<string> selectList = null;

            // Set once any primary key row reports IsIdentity as 1; it controls HasIdentity and
            // whether SetIdentityClause survives.
            bool hasIdentity = false;

            // For a null reader, the null result passed in is returned and the caller's later
            // DBNAME assignment would hit a null reference.
            if (reader != null)
            {
                // Any version other than these two leaves parameterLabel null, which string.Format
                // renders as nothing.
                if (dBVersion == Enums.DBVersion.SQLSERVER)
                    parameterLabel = "@";
                if (dBVersion == Enums.DBVersion.DB2)
                    parameterLabel = "p_";

                spParam = new List<string>();
                insertList = new List<string>();
                parameters = new List<string>();
                selectList = new List<string>();
                result = new SPStructure();
                List<string> columns = new List<string>();
                String tidiedColumnName = null;

                // Columns are seen in name-descending order, so the generated parameter, insert
                // and select lists follow that order.
                while (reader.Read())
                {
                    // Cleared per row so a previous column's constraint type cannot mark this
                    // column as a key.
                    string columnKey = null;

                    // Reset for every row, so a null name is compared as null against a set that
                    // never contains null.
                    tidiedColumnName = null;
                    if (!reader.IsDBNull(0))
                    {
                        tidiedColumnName = reader.GetString(0);
                    }
                    if (!columns.Contains(tidiedColumnName))
                    {
                        //concatenate all the columns for the select list
                        if (_dbVersion == Enums.DBVersion.DB2)
                        {
                            // This branch tests _dbVersion, the constructor's version, so the
                            // select list is only built when the instance was created for DB2.
                            if (reader.GetString(1).ToLower() == "date" ||
                               reader.GetString(1).ToLower() == "time" ||
                               reader.GetString(1).ToLower() == "timestamp")
                            {
                                // Date and time columns are wrapped so they come back as ISO text
                                // under the same name, e.g. TIMESTAMP_ISO(Created) as Created.
                                selectList.Add(string.Format("TIMESTAMP_ISO({0}) as {0}",reader.GetString(0)));
                            }
                            else
                            {
                              selectList.Add(reader.GetString(0));
                            }
                        }
                        // Recorded after the select list so duplicate rows for the same column are
                        // skipped by the check above on later rows.
                        if (!reader.IsDBNull(0))
                        {
                           columns.Add(reader.GetString(0));

                        }
                        if (!reader.IsDBNull(3))
                        {
                            columnKey = reader.GetString(3);
                            // With several primary key columns the last one read wins, so only a
                            // single-column key is represented.
                            if (columnKey == "PRIMARY KEY")
                            {
                                // Produces the label, the column name run through
                                // Helper.CapitaliseFirstChar, a space and the type, e.g. "@" plus
                                // the name plus " int" for a SQL Server int key.
                                result.PKParam = string.Format(
                                    "{2}{0} {1}", Helper.CapitaliseFirstChar(reader.GetString(0)), reader.GetString(1), parameterLabel);
                                if (dBVersion == Enums.DBVersion.SQLSERVER)
                                {
                                    // SQL Server brackets the column so reserved words still work
                                    // as column names; the parameter is the same name with the @
                                    // label.
                                    result.PKWhereClause = string.Format(
                                        "[{0}] = {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), parameterLabel);
                                    // The generated text assigns SCOPE_IDENTITY() to the key
                                    // parameter, giving the new identity back through the OUTPUT
                                    // parameter.
                                    result.SetIdentityClause = string.Format(
                                        "SET {1}{0} = {2};", Helper.CapitaliseFirstChar(reader.GetString(0)), parameterLabel, "SCOPE_IDENTITY()");
                                }
                                else if (dBVersion == Enums.DBVersion.DB2)
                                {
                                    result.PKWhereClause = string.Format(
                                                                            "{0} = {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), parameterLabel);
                                    // DB2 returns the new identity with Identity_val_Local() into
                                    // the p_ parameter declared INOUT below.
                                    result.SetIdentityClause = string.Format(
                                        "VALUES Identity_val_Local() INTO {1}{0}", Helper.CapitaliseFirstChar(reader.GetString(0)), parameterLabel);
                                }
                                // Holds the raw catalog name, without the capitalisation used in
                                // the clauses above.
                                result.PKID = reader.GetString(0);
                            }
                        }
                        // An identity primary key becomes an output parameter and is left out of
                        // the insert columns, since the database assigns it.
                        if (columnKey == "PRIMARY KEY" && !reader.IsDBNull(4) && reader.GetInt32(4) == 1)
                        {
                            hasIdentity = true;
                            if (dBVersion == Enums.DBVersion.SQLSERVER)
                            {
                                // Unlike the non-identity branch, this length check has no 8000
                                // cap. For an int key SQL Server's length column is null, giving
                                // e.g. "@id int OUTPUT".
                                spParam.Add(string.Format(
                               "{3}{0} {1}{2} OUTPUT", reader.GetString(0), reader.GetString(1),
                                    !(reader.IsDBNull(2)) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : "", parameterLabel
                                    ));//for sqlServer
                            }
                            else if (dBVersion == Enums.DBVersion.DB2)
                            {
                                // DB2 always reports a length, so the exclusion list decides. An
                                // INTEGER key is lowercased to "integer", which is excluded,
                                // giving "INOUT p_" plus the name plus " INTEGER" with no size.
                                spParam.Add(string.Format(
                                   "INOUT {3}{0} {1}{2}", reader.GetString(0), reader.GetString(1),
                                        (!(reader.IsDBNull(2)) && Db2LengthSpecificExclusionList(reader.GetString(1).ToLower())) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : "", parameterLabel
                                        ));//for DB2
                            }
                        }
                        else
                        {
                            // Only non-identity columns go into the insert column list and the
                            // update SET list, including primary keys without identity.
                            insertList.Add(reader.GetString(0));
                            // Kept in step with insertList so the generated VALUES list lines up
                            // with the column list.
                            parameters.Add(string.Format("{1}{0}", reader.GetString(0), parameterLabel));
                            if (dBVersion == Enums.DBVersion.SQLSERVER)
                            {
                                // Examples: varchar of length 50 gives "@name varchar(50)";
                                // nvarchar(max) reports -1, which passes the cap and becomes
                                // "(MAX)"; text reports 2147483647, which is over 8000, so no
                                // suffix is added.
                                spParam.Add(string.Format(
                                    "{3}{0} {1}{2}", reader.GetString(0), reader.GetString(1),
                                    (!(reader.IsDBNull(2)) && reader.GetInt32(2) <= SQL_SERVER_MAX_DATATYPE_LENGTH) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : "", parameterLabel));//for sqlServer
                            }
                            else if (dBVersion == Enums.DBVersion.DB2)
                            {
                                // Needs both the 8000 cap and the exclusion list. A VARCHAR of
                                // length 50 gives "IN p_name VARCHAR(50)", while a TIMESTAMP gets
                                // no size.
                                spParam.Add(string.Format(
                                    "IN {3}{0} {1}{2}", reader.GetString(0), reader.GetString(1),
                                    (!(reader.IsDBNull(2)) && reader.GetInt32(2) <= SQL_SERVER_MAX_DATATYPE_LENGTH && Db2LengthSpecificExclusionList(reader.GetString(1).ToLower())) ? "(" + GetDataTypeLength(reader.GetInt32(2)) + ")" : "", parameterLabel)); //for DB2
                            }

                        }
                    }
                }

                // Without an identity column the identity-fetch text is emptied so the generated
                // insert omits it.
                if (!hasIdentity)
                {
                    result.SetIdentityClause = "";
                }
                // Set after the loop because any one of the rows may turn it on.
                result.HasIdentity = hasIdentity;

                // With no usable columns, ParamList keeps whatever default SPStructure has instead
                // of an empty string.
                if (spParam.Count > 0)
                {
                     // Comma-joined without spaces, e.g. "@Name varchar(50),@Age int" for SQL
                     // Server.
                     result.ParamList = string.Join(",", spParam.ToArray());
                }
                result.TableName = tableName;
                // For an instance created for SQL Server the select list is always empty here, so
                // SelectList is left at its default.
                if (selectList.Count > 0)
                {
                    result.SelectList = string.Join(", ", selectList.ToArray());
                }
                // Collects one "column = parameter" pair per non-identity column for the update
                // statement.
                List<string> pair = new List<string>();
                if (insertList.Count > 0)
                {
                    if (dBVersion == Enums.DBVersion.SQLSERVER)
                    {
                        // Example: [Name] and [Age] joined give "[Name],[Age]" once the outer
                        // brackets are added.
                        result.InsertColumnNameList = string.Join("],[", insertList.ToArray());
                        result.InsertColumnNameList = "[" + result.InsertColumnNameList + "]"; // for SqlServer

                        // Example: insertList Name, Age gives "[Name] = @Name" and "[Age] = @Age",
                        // after capitalisation by the helper.
                        for (int i = 0; i < insertList.Count; i++)
                        {
                            pair.Add(string.Format("[{0}] = {1}{0}", Helper.CapitaliseFirstChar(insertList[i]), parameterLabel)); //for SQL Server
                        }
                    }
                    else if(dBVersion == Enums.DBVersion.DB2)
                    {
                        // DB2 names are joined without brackets, e.g. "NAME,AGE".
                        result.InsertColumnNameList = string.Join(",", insertList.ToArray());
                        for (int i = 0; i < insertList.Count; i++)
                        {
                            pair.Add(string.Format("{0} = {1}{0}", Helper.CapitaliseFirstChar(insertList[i]), parameterLabel)); //for DB2
                        }
                    }
                    // Example: the SQL Server pairs above give "[Name] = @Name, [Age] = @Age". An
                    // update therefore sets every non-identity column, including a non-identity
                    // primary key.
                    result.UpdateSetList = string.Join(", ", pair.ToArray());
                    // Uses the uncapitalised names in insertList order, e.g. "@Name, @Age",
                    // matching InsertColumnNameList position by position.
                    result.ParamValueList = string.Join(", ", parameters.ToArray());

                }


            }

            return result;
        }

        /// <summary>
        /// Turns a catalog length into the text placed inside the type's parentheses.
        /// </summary>
        private string GetDataTypeLength(int length)
        {
           // -1 is how SQL Server reports MAX lengths; any other value, including a DB2 -1, is
           // printed as a number.
           if( length == -1 && _dbVersion == Enums.DBVersion.SQLSERVER)
            { return "MAX"; }

           // Any length that is not the SQL Server MAX marker is printed as is, e.g. 50 gives
           // "50".
           return length.ToString();
            
        }

        /// <summary>
        /// Determines whether a datatype for a param should designate a length
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        private bool Db2LengthSpecificExclusionList(string datatype)
        {
            // True means a length suffix is allowed. Callers pass the type already lowercased,
            // because the case labels are lowercase and the switch is case-sensitive.
            bool result = true; //type is added as specified
            switch (datatype)
            {
                // The listed types all get no length suffix in generated DB2 parameters, since
                // their size is not given in parentheses.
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
                // Unlisted types such as varchar or char keep true, so their catalog length is
                // appended.
                default://nothing specific
                    break;
            }
            return result;

        }
        #endregion
    }
}
