/*
 * Holds placeholder tokens as string constants, each a distinct upper-case name wrapped in the
 * same *$ and $* delimiters.
 */
namespace JustGenerate.Constants
{
    public class Substitutes
    {
        /// <summary>
        /// Being const, these values are copied into each referencing assembly at compile time, so
        /// changing one means rebuilding every assembly that uses it.
        /// </summary>
        public const string PARAMETER_LIST = "*$PARAM$*";
        public const string TABLE_NAME = "*$TABLENAME$*";
        public const string PK_WHERE_CLAUSE = "*$PKWHERECLAUSE$*";
        public const string UPDATE_SET_LIST = "*$UPDATESETLIST$*";
        public const string INSERT_COLUMN_NAME_LIST = "*$INSERTCOLUMNNAMELIST$*";
        public const string SET_IDENTITY_CLAUSE = "*$SETIDENTITYCLAUSE$*";
        public const string PK_PARAM = "*$PKPARAM$*";
        public const string PARAM_VALUE_LIST = "*$PARAMVALUELIST$*";
        public const string PKID = "*$PKID$*";
        public const string DBNAME = "*$DBNAME$*";
        public const string CUSTOM_STORED_PROC_NAME = "*$CUSTOMSTOREDPROCNAME$*";
        public const string CUSTOM_STORED_PROC_PARAMS = "*$CUSTOMSTOREDPROCPARAMS$*";
        public const string CUSTOM_STORED_PROC_WHERE_CLAUSE = "*$CUSTOMSTOREDPROCWHERECLAUSE$*";
        public const string SCHEMA = "*$SCHEMA$*";
        public const string SELECTPARAM = "*$SELECTPARAM$*";
 
    }
}
