/*
 * Translates database column type names into text for generated code: null-value expressions, code
 * type names and SqlDbType or DB2 enum member names, plus two helpers that change the case of a
 * word's first letter. All five methods are static and keep no state, so calls can come in any
 * order. Each type method first branches on the database version and then switches on the type
 * text, so any version other than SQLSERVER or DB2 skips both branches and gets null. Type names
 * are matched differently per method and version: some lower-case the input, one also trims it,
 * and the DB2 null-value branch matches exactly.
 */
using System.Data.SqlClient;
using System;
using JustGenerate.Constants;


namespace JustGenerate.Classes
{
    /// <summary>
    /// Turns database type names into code type names, null-value expressions and SqlDbType or
    /// DB2Type member names, given as text for generated code.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// Upper-cases only the first character. For example, "orderId" gives "OrderId". Null and
        /// empty strings are returned unchanged.
        /// </summary>
        public static string CapitaliseFirstChar(string word)
        {
            // Starting from word lets null and empty input skip the branch and come back as they
            // were.
            string result = word;
            string first = null;

            // The guard ensures at least one character. A one-character word such as "a" takes
            // Substring(1, 0), which is empty, so the result is "A".
            if (!String.IsNullOrEmpty(word))
            {
                // ToUpper without a culture argument follows the current culture, so the capital
                // form of a letter can depend on the machine's settings.
                first = word.Substring(0, 1).ToUpper();
                // result still equals word here, so the length is that of the original string.
                result = first + word.Substring(1, result.Length - 1);
            }
            return result;

        }

        /// <summary>
        /// Lower-cases only the first character. For example, "OrderId" gives "orderId". Null and
        /// empty strings are returned unchanged.
        /// </summary>
        public static string SetFirstCharLowercase(string word)
        {
            // Mirrors CapitaliseFirstChar step for step, with ToLower in place of ToUpper.
            string result = word;
            string first = null;

            if (!String.IsNullOrEmpty(word))
            {
                first = word.Substring(0, 1).ToLower();
                // result.Length equals word.Length because result was set to word. For "X" this
                // takes Substring(1, 0) and returns "x".
                result = first + word.Substring(1, result.Length - 1);
            }
            return result;

        }



        /// <summary>
        /// Returns the null value to write in generated code for a column type. Any type not listed
        /// gets "DBNull.Value". Any version but SQLSERVER or DB2 returns null.
        /// </summary>
        public static string GetSqlNullValue(string dbType, Enums.DBVersion dbVersion)
        {
            // Stays null unless one of the two version branches assigns it. That is how other
            // versions come back as null.
            string result = null;

            if (dbVersion == Enums.DBVersion.SQLSERVER)
            {
                // On SQL Server the type is matched in lower case and without surrounding spaces.
                // A null dbType throws.
                switch (dbType.ToLower().Trim())
                {
                    // The character types varchar, char, nchar, nvarchar and ntext each give
                    // DBNull.Value, the same text as an unlisted type.
                    case "varchar":
                        result = "DBNull.Value";
                        break;
                    // The date and time types collapse to one null. For example, "  DateTime " is
                    // trimmed and lower-cased to "datetime" and gives "SqlDateTime.Null".
                    case "date":
                    case "datetime":
                    case "datetime2":
                    case "smalldatetime":
                        result = "SqlDateTime.Null";
                        break;
                    case "int":
                        result = "SqlInt32.Null";
                        break;
                    case "bigint":
                        result = "SqlInt64.Null";
                        break;
                    case "binary":
                    case "varbinary":
                        result = "SqlBinary.Null";
                        break;
                    case "bit":
                        result = "SqlBoolean.Null";
                        break;
                    case "char":
                        result = "DBNull.Value";
                        break;
                    case "decimal":
                        result = "SqlDecimal.Null";
                        break;
                    // float, image and real also give DBNull.Value, so in the output they look the
                    // same as the default case.
                    case "float":
                        result = "DBNull.Value";
                        break;
                    case "image":
                        result = "DBNull.Value";
                        break;
                    case "money":
                        result = "SqlMoney.Null";
                        break;
                    case "nchar":
                        result = "DBNull.Value";
                        break;
                    case "nvarchar":
                        result = "DBNull.Value";
                        break;
                    case "ntext":
                        result = "DBNull.Value";
                        break;
                    case "real":
                        result = "DBNull.Value";
                        break;
                    case "xml":
                        result = "SqlXml.Null";
                        break;
                    // Reached by types with no case here, such as smallint, tinyint, numeric,
                    // smallmoney, time or uniqueidentifier.
                    default:
                        result = "DBNull.Value";
                        break;
                }
            }

            // The DB2 match is exact, so upper-case type names fall to the default. DB2 reports
            // "integer", so the "int" case only matches that exact text.
            if (dbVersion == Enums.DBVersion.DB2)
            {
                // Unlike the SQL Server branch, this one calls no method on dbType. A null dbType
                // falls to the default and gives DBNull.Value instead of throwing.
                switch (dbType)
                {
                    case "smallint":
                        result = "DB2Int16.Null";
                        break;
                    case "int":
                        result = "DB2Int32.Null";
                        break;
                    case "bigint":
                        result = "DB2Int64.Null";
                        break;
                    case "real":
                        result = "DB2Real.Null";
                        break;
                    case "double":
                        result = "DB2Double.Null";
                        break;
                    // float and numeric give DBNull.Value, while double, real and decimal each get
                    // their own typed null.
                    case "float":
                        result = "DBNull.Value";
                        break;
                    case "decimal":
                        result = "DB2Decimal.Null";
                        break;
                    case "numeric":
                        result = "DBNull.Value";
                        break;
                    // timestamp, time and date each keep a distinct null, unlike SQL Server, where
                    // every date type gives SqlDateTime.Null.
                    case "timestamp":
                        result = "DB2TimeStamp.Null";
                        break;
                    case "time":
                        result = "DB2Time.Null";
                        break;
                    case "date":
                        result = "DB2Date.Null";
                        break;
                    case "char":
                        result = "DBNull.Value";
                        break;
                    case "varchar":
                    case "longvarchar":
                        result = "DBNull.Value";
                        break;
                    case "vargraphic":
                    case "longvargraphic":
                        result = "DBNull.Value";
                        break;
                    case "clob":
                    case "dbclob":
                        result = "DB2Clob.Null";
                        break;
                    case "binary":
                    case "varbinary":
                    case "longvarbinary":
                        result = "DB2Binary.Null";
                        break;
                    case "blob":
                        result = "DB2Blob.Null";
                        break;
                    case "xml":
                        result = "DB2Xml.Null";
                        break;
                    default:
                        result = "DBNull.Value";
                        break;
                }
            }
            // Only one branch can run, since the version cannot be both SQLSERVER and DB2.
            return result;
        }

        /// <summary>
        /// Maps a column type to the type name used in generated code. Unknown types give
        /// "??UNKNOWN??" so they stand out in the output. Any version but SQLSERVER or DB2 returns
        /// null.
        /// </summary>
        public static string ResolveDbVersionDataType(string dataType, Enums.DBVersion dbVersion, Enums.Language _language)
        {
            // Stays null for any version but SQLSERVER or DB2.
            string result = null;

            if (dbVersion == Enums.DBVersion.SQLSERVER)
            {
                // Lower-cased but not trimmed, so " int" with a leading space gives "??UNKNOWN??".
                // A null dataType throws here.
                string lcDataType = dataType.ToLower();
                switch (lcDataType)
                {
                    // xml and sql_variant give type names written without "?", while the value
                    // types below carry "?" so that generated fields can hold a missing value.
                    case "xml":
                        result = "SqlXml";
                        break;
                    case "sql_variant":
                        result = "object";
                        break;
                    // These cases ignore _language and give the same text for every language. So
                    // do uniqueidentifier, "tinyint unsigned", the string group, the double group
                    // and the first SQL Server binary group below.
                    case "money":
                    case "smallmoney":
                    case "decimal":
                    case "numeric":
                        result = "decimal?";
                        break;
                    case "uniqueidentifier":
                        result = "Guid?";
                        break;
                    // Many of these names are not SQL Server types. They only match if the caller
                    // passes that exact text.
                    case "tinyint unsigned":
                        result = "byte?";
                        break;
                    // A length suffix matches only as "(1)". For example, "nvarchar(50)" reaches
                    // the default, while "nvarchar" and "nvarchar(1)" both give "string". image is
                    // grouped with the text types here.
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
                        result = "string";
                        break;
                    // All of these widen to one 32-bit type. For example, "smallint" with CSharp
                    // gives "int?", and with any other language gives "Integer?".
                    case "int":
                    case "tinyint":
                    case "smallint":
                    case "smallint unsigned":
                    case "mediumint":
                    case "mediumint unsigned":
                    case "year":
                        // Any language other than CSharp gets the Visual Basic spelling.
                        if (_language == Enums.Language.CSharp)
                        {
                            result = "int?";
                        }
                        else
                        {
                            result = "Integer?";
                        }
                        break;
                    case "bit":
                        if (_language == Enums.Language.CSharp)
                        {
                            result = "bool?";
                        }
                        else
                        {
                            result = "Boolean?";
                        }
                        break;
                    // bigint is mapped to double?, not long?. Values above 2^53 lose precision.
                    case "int unsigned":
                    case "bigint":
                    case "double":
                    case "float":
                        result = "double?";
                        break;
                    case "real":
                        // For example, "real" gives "float?" for CSharp and "Single?" for any
                        // other language.
                        result = _language == Enums.Language.CSharp ? "float?" : "Single?";
                        break;
                    // time is grouped with the date types, so a SQL Server time column gets a date
                    // type rather than a duration.
                    case "time":
                    case "datetime":
                    case "date":
                    case "timestamp":
                    case "smalldatetime":
                        if (_language == Enums.Language.CSharp)
                        {
                            result = "DateTime?";
                        }
                        else
                        {
                            result = "Date?";
                        }
                        break;
                    case "varbinary":
                    case "varbinary(1)":
                    case "binary(1)":
                    case "binary":
                    case "rowversion":
                    case "blob":
                        // Spelled "Byte[]" here and "byte[]" in the DB2 branch. In C# both name an
                        // array of System.Byte.
                        result = _language == Enums.Language.CSharp ? "Byte[]" : "Byte()";
                        break;
                    default:
                        result = "??UNKNOWN??";
                        break;
                }

            }
            else if (dbVersion == Enums.DBVersion.DB2)
            {
                // Lower-cased here, unlike the DB2 branch of GetSqlNullValue. So "INTEGER"
                // resolves to "int?" here, while GetSqlNullValue gives "DBNull.Value" for that
                // same text.
                switch (dataType.ToLower())
                {
                    case "smallint":
                        // Only integer and the binary types depend on _language in this branch.
                        // The rest, such as "short?", "long?", "Single?" and "TimeSpan?", are the
                        // same for every language.
                        result = "short?";
                        break;
                    case "integer":
                        result = _language == Enums.Language.CSharp ? "int?" : "Integer?";
                        break;
                    case "bigint":
                        result = "long?";
                        break;
                    case "real":
                        result = "Single?";
                        break;
                    case "double":
                    case "float":
                        result = "double?";
                        break;
                    case "decimal":
                    case "numeric":
                        result = "decimal?";
                        break;
                    case "date":
                    case "timestamp":
                        result = "DateTime?";
                        break;
                    // DB2 time becomes TimeSpan?, while SQL Server time becomes DateTime? above.
                    case "time":
                        result = "TimeSpan?";
                        break;
                    case "varchar":
                    case "longvarchar(1)":
                    case "graphic":
                    case "vargraphic":
                    case "longvargraphic(1)":
                    case "clob":
                    case "dbclob":
                        result = "string";
                        break;
                    // The length is not part of the text, so any column reported as "char" or
                    // "character" gets the single-character type "char?".
                    case "char":
                    case "character":
                    case "character(1)":
                        result = "char?";
                        break;
                    case "binary":
                    case "varbinary":
                    case "longvarbinary":
                    case "blob":
                        result = _language == Enums.Language.CSharp ? "byte[]" : "Byte()";
                        break;
                    // DB2 xml becomes string, while SQL Server xml becomes SqlXml.
                    case "xml":
                        result = "string";
                        break;
                    default:
                        result = "??UNKNOWN??";
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the enum member name as text. Unknown types give "??UNKNOWN??". Any version but
        /// SQLSERVER or DB2 returns null.
        /// </summary>
        public static string GetSqlDbTypeFromSqlType(Enums.DBVersion _dBVersion, string rawSqlType)
        {
            // Stays null for any version but SQLSERVER or DB2.
            string result = null;

            if (_dBVersion == Enums.DBVersion.SQLSERVER)
            {
                // Lower-cased but not trimmed. A null rawSqlType throws here.
                switch (rawSqlType.ToLower())
                {
                    // The result is a bare member name such as "Xml", so the caller supplies any
                    // enum prefix. For example, "NVARCHAR" lower-cases to "nvarchar" and gives
                    // "NVarChar".
                    case "xml":
                        result = "Xml";
                        break;
                    case "sql_variant":
                    case "variant":
                        result = "Variant";
                        break;
                    case "image":
                        result = "Image";
                        break;
                    case "money":
                        result = "Money";
                        break;
                    case "smallmoney":
                        result = "SmallMoney";
                        break;
                    // Every binary spelling, blob included, gives VarBinary, so a fixed-length
                    // binary column is named as variable length.
                    case "varbinary":
                    case "binary":
                    case "binary(1)":
                    case "varbinary(1)":
                    case "blob":
                        result = "VarBinary";
                        break;
                    // Unsigned spellings give the signed member, e.g. "smallint unsigned" gives
                    // "SmallInt" and "int unsigned" gives "Int".
                    case "tinyint unsigned":
                        result = "TinyInt";
                        break;
                    case "real":
                        result = "Real";
                        break;
                    case "ntext":
                        result = "NText";
                        break;
                    case "nchar":
                        result = "NChar";
                        break;
                    case "nvarchar":
                        result = "NVarChar";
                        break;
                    case "varchar":
                        result = "VarChar";
                        break;
                    case "char":
                        result = "Char";
                        break;
                    case "tinytext":
                    case "text":
                    case "mediumtext":
                    case "longtext":
                        result = "Text";
                        break;
                    case "tinyint":
                        result = "TinyInt";
                        break;
                    case "smallint":
                        result = "SmallInt";
                        break;
                    case "uniqueidentifier":
                        result = "UniqueIdentifier";
                        break;
                    case "bit":
                        result = "Bit";
                        break;

                    // This set is narrower than the SQL Server set in ResolveDbVersionDataType.
                    // For example, "year", "mediumint", "double" and "nvarchar(1)" resolve to code
                    // types there but give "??UNKNOWN??" here.
                    case "smallint unsigned":
                        result = "SmallInt";
                        break;
                    case "int":
                    case "int unsigned":
                        result = "Int";
                        break;
                    case "bigint":
                        result = "BigInt";
                        break;
                    case "decimal":
                    case "numeric":
                        result = "Decimal";
                        break;
                    case "float":
                        result = "Float";
                        break;
                    // timestamp and rowversion give the same member, Timestamp.
                    case "timestamp":
                    case "rowversion":
                        result = "Timestamp";
                        break;
                    // time and date both map to DateTime, not to the narrower SqlDbType members.
                    case "time":
                    case "datetime":
                    case "date":
                        result = "DateTime";
                        break;
                    // smalldatetime keeps its own member, while the other date and time names
                    // above share DateTime.
                    case "smalldatetime":
                        result = "SmallDateTime";
                        break;
                    default:
                        result = "??UNKNOWN??";
                        break;
                }
            }
            if (_dBVersion == Enums.DBVersion.DB2)
            {
                // Recognises exactly the same DB2 type texts as the DB2 branch of
                // ResolveDbVersionDataType, so a type unknown there is also unknown here.
                switch (rawSqlType.ToLower())
                {
                    case "smallint":
                        result = "SmallInt";
                        break;
                    case "integer":
                        result = "Integer";
                        break;
                    case "bigint":
                        result = "BigInt";
                        break;
                    case "real":
                        result = "Real";
                        break;
                    case "double":
                        result = "Double";
                        break;
                    case "float":
                        result = "Float";
                        break;
                    case "decimal":
                        result = "Decimal";
                        break;
                    case "numeric":
                        result = "Numeric";
                        break;
                    case "timestamp":
                        result = "Timestamp";
                        break;
                    case "date":
                        result = "Date";
                        break;
                    case "time":
                        result = "Time";
                        break;
                    // All three spellings give Char. "character(10)" matches none of them and
                    // reaches the default.
                    case "char":
                    case "character":
                    case "character(1)":
                        result = "Char";
                        break;
                    case "varchar":
                        result = "VarChar";
                        break;
                    case "longvarchar(1)":
                        result = "LongVarChar";
                        break;
                    case "graphic":
                        result = "Graphic";
                        break;
                    case "vargraphic":
                        result = "VarGraphic";
                        break;
                    case "longvargraphic(1)":
                        result = "LongVarGraphic";
                        break;
                    case "clob":
                        result = "Clob";
                        break;
                    case "dbclob":
                        result = "DbClob";
                        break;
                    case "binary":
                        result = "Binary";
                        break;
                    case "varbinary":
                        result = "VarBinary";
                        break;
                    case "longvarbinary":
                        result = "LongVarBinary";
                        break;
                    case "blob":
                        result = "Blob";
                        break;
                    case "xml":
                        result = "Xml";
                        break;
                    default:
                        result = "??UNKNOWN??";
                        break;
                }
            }

            // Holds the value from whichever branch ran, or null when neither did.
            return result;
        }
    }
}
