/*
 * Holds the pieces of one table's stored procedures as strings: parameter lists, the primary key
 * where clause, update and insert lists, and identity handling, plus a flag for whether the table
 * has an identity column.
 */
namespace JustGenerate.Data
{
    public class SPStructure
    {
        public string ParamList { get; set; }
        public string TableName { get; set; }
        public string PKWhereClause { get; set; }
        public string UpdateSetList { get; set; }
        public string InsertColumnNameList { get; set; }
        public string ParamValueList { get; set; }
        public string SetIdentityClause { get; set; }
        public string PKParam { get; set; }
        public string PKID { get; set; }
        public string DBNAME { get; set; }
        public bool HasIdentity { get; set; }
        public string SelectList { get; set; }
    }
    
}
