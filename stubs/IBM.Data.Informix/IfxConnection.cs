// Stand-in for IBM.Data.Informix's IfxConnection, IfxCommand and IfxDataReader: an Informix (IDS) server's view of the DB2 stand-in's connection.
using System;
using System.Data;
using IBM.Data.DB2;

namespace IBM.Data.Informix
{
    public class IfxConnection : DB2Connection
    {
        public IfxConnection(string connectionString) : base(connectionString) { }

        /// <summary>"IDS/" and the platform the server reports, as the DB2 connection reads it.</summary>
        public new string ServerType
        {
            get { return "IDS/" + base.ServerType.Substring(base.ServerType.IndexOf('/') + 1); }
        }

        public new IfxCommand CreateCommand()
        {
            return new IfxCommand("", this);
        }

        /// <summary>Only the Tables collection is asked for; it is answered from informix.systables.</summary>
        public override DataTable GetSchema(string collectionName)
        {
            if (!string.Equals(collectionName, IfxMetaDataCollectionNames.Tables, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            IfxCommand cmd = new IfxCommand(
                "SELECT CAST(current_database() AS varchar(128)) AS \"TABLE_CATALOG\", owner AS \"TABLE_SCHEMA\", tabname AS \"TABLE_NAME\", " +
                "CASE WHEN owner = 'informix' THEN 'SYSTEM TABLE' WHEN tabtype = 'V' THEN 'VIEW' ELSE 'TABLE' END AS \"TABLE_TYPE\" " +
                "FROM informix.systables ORDER BY 2, 3", this);
            DataTable table = new DataTable("Tables");
            using (IfxDataReader reader = cmd.ExecuteReader())
                table.Load(reader);
            return table;
        }
    }

    public class IfxCommand : DB2Command
    {
        public IfxCommand(string cmdText, IfxConnection connection) : base(cmdText, connection) { }

        public new IfxDataReader ExecuteReader()
        {
            return new IfxDataReader(base.ExecuteReader());
        }
    }

    public class IfxDataReader : DB2DataReader
    {
        internal IfxDataReader(DB2DataReader reader) : base(reader) { }
    }
}
