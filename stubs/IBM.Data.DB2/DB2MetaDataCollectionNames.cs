// Stand-in for IBM.Data.DB2's DB2MetaDataCollectionNames: the schema collection names GetSchema answers.
namespace IBM.Data.DB2
{
    public static class DB2MetaDataCollectionNames
    {
        public const string Tables = "Tables";
    }
}
