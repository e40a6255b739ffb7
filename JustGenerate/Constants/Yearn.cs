/*
 * Maps a database column type name to the text written into generated code.
 * ResolveDbVersionDataType gives a C# or VB type name, and GetSqlDbTypeFromSqlType gives a
 * SqlDbType member name. Both methods lowercase the input with ToLower, so a null type name throws
 * NullReferenceException, and both decide only under the SQLSERVER case. The two mapping methods
 * share no state. Alongside them the class holds public static flags and an instance method that
 * writes a static string.
 */
using System;
using JustGenerate.Constants;

namespace JustGenerate.Constants
{
    /// <summary>
    /// Every member but TestMethod is static, so the mapping methods are called without creating an
    /// instance.
    /// </summary>
    public class Yearn
    {
        /// <summary>
        /// The constructor sets nothing; the static fields get their values from their
        /// initializers, not from any instance.
        /// </summary>
        public Yearn()
        {
        }
        /// <summary>
        /// Public static fields, so one value is shared by every caller and any change is seen
        /// everywhere; Tenmen, Easter and Gem start true and the other seven start false.
        /// </summary>
        public static bool Tenmen = true;
        public static bool FiveEggs = false;
        public static bool ChristmasTime = false;
        public static bool Easter = true;
        public static bool Kennedy = false;
        public static bool Hendrix = false;
        public static bool Lim = false;
        public static bool Osmos = false;
        public static bool Gem = true;
        public static bool Pierre = false;
        /// <summary>
        /// Static, so it holds whatever the most recent TestMethod call on any instance wrote, and
        /// it is null until the first call.
        /// </summary>
        static string goon = null;

        /// <summary>
        /// Stores the chosen name in the static field goon and then returns that field: true gives
        /// "Sql Server 2005" and false gives "MySql".
        /// </summary>
        public string TestMethod(bool arg)
        {
        	if (arg)
        	{
        		goon = "Sql Server 2005";
        	}
        	
        	else
        	{
        		goon = "MySql";
        	}
        	
        	return goon;
        }

        /// <summary>
        /// Lowercases dataType and looks it up in one table, then picks the C# or VB spelling where
        /// the two differ. For example, ("SmallInt", SQLSERVER, CSharp) becomes "smallint" and
        /// gives "int?", while a VB language value gives "Integer?".
        /// </summary>
        public static string ResolveDbVersionDataType(string dataType , Enums.DBVersion dbVersion , Enums.Language _language)
        {
            string returnType = null;

            // Only SQLSERVER is handled; any other DBVersion leaves returnType null, and callers
            // receive null rather than the unknown marker.
            switch (dbVersion)
            {
                // The SQLSERVER branch also lists names such as "mediumint unsigned", "year",
                // "enum" and "blob" next to SQL Server names, so all of them resolve through this
                // one branch.
                case Enums.DBVersion.SQLSERVER:
                    #region Data Types

                    // Matching is case-insensitive because the input is lowercased, so each case
                    // label must be written in lower case or it never matches.
                    switch (dataType.ToLower())
                    {
                        // "YEAR" or "Year" also land here after lowercasing, so a year column
                        // becomes an integer type.
                        case "int":
                        case "tinyint":
                        case "smallint":
                        case "smallint unsigned":
                        case "mediumint":
                        case "mediumint unsigned":
                        case "year":
                            // Any Language value other than CSharp gets the VB spelling of the
                            // type name.
                            if (_language == Enums.Language.CSharp)
                                returnType = "int?";
                            else
                                returnType = "Integer?";
                            break;
                        // Only the unsigned tinyint maps to byte; the signed one falls in the int
                        // group above.
                        case "tinyint unsigned":
                            returnType = "byte?";
                            break;
                        // Names that carry a length are matched only as these exact strings, so
                        // "nvarchar(2)" falls to the unknown marker.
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
                            // A string is a reference type, so it has no "?" suffix and is the
                            // same for every Language value. Only the int, bit and date groups
                            // change with the language; every other result is the same text for C#
                            // and VB.
                            returnType = "string";
                            break;
                        case "bit":
                            if (_language == Enums.Language.CSharp)
                                returnType = "bool?";
                            else
                                returnType = "Boolean?";
                            break;
                        case "xml":
                            // The bare name of the System.Data.SqlTypes type, with no namespace
                            // and not nullable.
                            returnType = "SqlXml";
                            break;
                        case "sql_variant":
                            returnType = "object";
                            break;
                        case "smallmoney":
                        case "money":
                        case "numeric":
                        case "decimal":
                            // All four names give the same type, so money and numeric columns
                            // cannot be told apart in the output.
                            returnType = "decimal?";
                            break;
                        case "datetime":
                        case "date":
                        // timestamp is grouped with the date types here, while rowversion goes to
                        // the byte array group below.
                        case "timestamp":
                        case "time":
                        case "smalldatetime":
                            if (_language == Enums.Language.CSharp)
                                returnType = "DateTime?";
                            else
                                returnType = "Date?";
                            break;
                        case "varbinary":
                        case "varbinary(1)":
                        case "binary(1)":
                        case "binary":
                        case "rowversion":
                        case "blob":
                            // "Byte[]" names System.Byte, so the same text is valid in both C# and
                            // VB output, and arrays need no "?".
                            returnType = "Byte[]";
                            break;
                        // Unsigned int and bigint map to double here, while
                        // GetSqlDbTypeFromSqlType gives Int and BigInt for them, so the two
                        // methods disagree for these types.
                        case "int unsigned":
                        case "bigint":
                        case "double":
                        case "float":
                            returnType = "double?";
                            break;
                        case "real":
                            returnType = "single?";
                            break;
                        case "uniqueidentifier":
                            // Unlike the other value types, this one is not nullable.
                            returnType = "Guid";
                            break;
                        // Unrecognised names yield "??UNKNOWN??", which is written into the
                        // generated code unchanged.
                        default :
                            returnType = "??UNKNOWN??";
                            break;

                    }
                    break;
                    #endregion 
            
            }

            // Null here means the DBVersion had no branch; a string result means the SQLSERVER
            // table was consulted.
            return returnType;
        }

        /// <summary>
        /// Gives the name of a SqlDbType member for a column type, for use in generated parameter
        /// declarations; the same null and DBVersion rules apply as in ResolveDbVersionDataType.
        /// </summary>
        public static string GetSqlDbTypeFromSqlType(Enums.DBVersion _dBVersion , string rawSqlType)
        {
            string returnSqlType = null;

            // There is no language parameter, because SqlDbType member names are the same for C#
            // and VB output.
            switch (_dBVersion)
            {
                case Enums.DBVersion.SQLSERVER:
                    // lowercase to normalize and ignore
                    switch (rawSqlType.ToLower())
                    {
                        case "xml":
                            // The verbatim @ prefix changes nothing for these strings; "Xml" is
                            // identical to @"Xml".
                            returnSqlType = @"Xml";
                            break;
                        case "sql_variant":
                        // "variant" is accepted only in this method; ResolveDbVersionDataType
                        // gives the unknown marker for it.
                        case "variant":
                            returnSqlType = @"Variant";
                            break;
                        case "image":
                            returnSqlType = "Image";
                            break;
                        case "money":
                            returnSqlType = "Money";
                            break;
                        case "smallmoney":
                            returnSqlType = "SmallMoney";
                            break;
                        case "varbinary":
                        case "binary":
                        case "binary(1)":
                        case "varbinary(1)":
                        case "blob":
                            // Fixed-length binary and blob names all become VarBinary, so the
                            // length in "binary(1)" is not carried over.
                            returnSqlType = "VarBinary";
                            break;
                        case "tinyint unsigned":
                            // The unsigned and signed tinyint both give TinyInt; the signed case
                            // appears further down.
                            returnSqlType = "TinyInt";
                            break;
                        case "real":
                            returnSqlType = "Real";
                            break;
                        case "ntext":
                            returnSqlType = "NText";
                            break;
                        case "nchar":
                            returnSqlType = "NChar";
                            break;
                        case "nvarchar":
                            returnSqlType = "NVarChar";
                            break;
                        case "varchar":
                            returnSqlType = "VarChar";
                            break;
                        case "char":
                            returnSqlType = "Char";
                            break;
                        case "text":
                        case "tinytext":
                        case "mediumtext":
                        case "longtext":
                            // Four text names collapse to Text. "ntext" has its own NText case
                            // above, so the N prefix is kept.
                            returnSqlType = "Text";
                            break;
                        case "tinyint":
                            returnSqlType = "TinyInt";
                            break;
                        case "smallint":
                            returnSqlType = "SmallInt";
                            break;
                        case "uniqueidentifier":
                            returnSqlType = "UniqueIdentifier";
                            break;
                        case "bit":
                            returnSqlType = "Bit";
                            break;
                        case "smallint unsigned":
                            // The unsigned smallint shares SmallInt with the signed one, just as
                            // "int unsigned" shares Int below.
                            returnSqlType = "SmallInt";
                            break;
                        case "int":
                        case "int unsigned":
                            returnSqlType = "Int";
                            break;
                        case "bigint":
                            returnSqlType = "BigInt";
                            break;
                        case "numeric":
                        case "decimal":
                            returnSqlType = "Decimal";
                            break;
                        // Only float is listed; "double" is handled by ResolveDbVersionDataType
                        // but falls to the unknown marker here.
                        case "float":
                            returnSqlType = "Float";
                            break;
                        case "timestamp":
                        case "rowversion":
                            // timestamp and rowversion both give Timestamp, while
                            // ResolveDbVersionDataType maps them to different types.
                            returnSqlType = "Timestamp";
                            break;
                        case "datetime":
                        case "date":
                        case "time":
                            // date and time both widen to DateTime; for example "Time" lowercases
                            // to "time" and returns "DateTime".
                            returnSqlType = "DateTime";
                            break;
                        case "smalldatetime":
                            // smalldatetime keeps its own member instead of joining the DateTime
                            // group.
                            returnSqlType = "SmallDateTime";
                            break;
                        // Unmatched names give "??UNKNOWN??" while an unhandled DBVersion gives
                        // null; callers must handle both.
                        default:
                            returnSqlType = "??UNKNOWN??";
                            break;
                    }
                    break;
            }

            // As in ResolveDbVersionDataType, null here means the DBVersion had no branch.
            return returnSqlType;
        }
             
    }
}
