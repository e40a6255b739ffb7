// Stand-in for IBM.Data.Informix's IfxConnection, IfxCommand and IfxDataReader: an Informix (IDS) server's view of the DB2 stand-in's connection.
using IBM.Data.DB2;

namespace IBM.Data.Informix
{
    public class IfxConnection : DB2Connection
    {
        /// <summary>An Informix server has no packages; the schema routine answers GetSchema as for DB2.</summary>
        public IfxConnection(string connectionString) : base(connectionString)
        {
            NeedsPackages = false;
        }

        /// <summary>"IDS/" and the platform the server reports, as the DB2 connection reads it.</summary>
        public new string ServerType
        {
            get { return "IDS/" + base.ServerType.Substring(base.ServerType.IndexOf('/') + 1); }
        }

        public new IfxCommand CreateCommand()
        {
            return new IfxCommand("", this);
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
