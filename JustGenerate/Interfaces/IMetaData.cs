/*
 * Sets out a metadata source: the database name, the table list, and a table's fields or
 * stored-procedure structure for each database engine.
 */
using JustGenerate.Data;
using JustGenerate.Constants;

namespace JustGenerate.Interfaces
{
     interface IMetaData
    {
        string DbName { get; }
         string[] GetDBTables(Enums.DBVersion dBVersion);
        SPStructure GetSPStructureFromTableStructure(string tableName, Enums.DBVersion dBVersion);
        Field[] GetFieldsFromTableStructure(string tableName, Enums.DBVersion dbVersion);
    }
}
