// Stand-in for IBM.Data.DB2's DB2Connection: opens the PostgreSQL server and database that the DB2 connection string names, through ODBC.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace IBM.Data.DB2
{
    public class DB2Connection : DbConnection
    {
        private string connectionString = "";
        private string serverType;
        private string serverVersion;
        internal OdbcConnection Odbc;
        internal DB2Keys Keys;
        /// <summary>Whether statements need the CLI packages (DB2Bind.CheckPackages): not on an Informix server, nor in a bind.</summary>
        internal bool NeedsPackages = true;
        internal bool PackagesFound;

        public DB2Connection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? ""; }
        }

        public override string Database { get { return new DB2Keys(connectionString).Database ?? ""; } }

        public override string DataSource { get { return new DB2Keys(connectionString).Server ?? ""; } }

        public override ConnectionState State { get { return Odbc == null ? ConnectionState.Closed : Odbc.State; } }

        /// <summary>Server version in DB2's VV.RR.MMMM form, from the server's own version number.</summary>
        public override string ServerVersion { get { return Opened().serverVersion; } }

        /// <summary>Server type in DB2's "DB2/" + platform form, from the platform the server reports.</summary>
        public string ServerType { get { return Opened().serverType; } }

        public override void Open()
        {
            if (Odbc != null)
                throw new InvalidOperationException("The connection is already open.");
            Keys = new DB2Keys(connectionString);
            Odbc = Keys.OpenOdbc();
            using (OdbcCommand cmd = Odbc.CreateCommand())
            {
                cmd.CommandText = "select version(), current_setting('server_version_num')::int";
                using (OdbcDataReader r = cmd.ExecuteReader())
                {
                    r.Read();
                    // "PostgreSQL 15.4 on x86_64-pc-linux-gnu, ..." gives DB2/LINUXX8664.
                    Match m = Regex.Match(r.GetString(0), @" on ([^-\s,]+)-[^-\s,]+-([a-z]+)");
                    serverType = "DB2/" + (m.Groups[2].Value + m.Groups[1].Value.Replace("_", "")).ToUpperInvariant();
                    int num = r.GetInt32(1);
                    // The release field is fixed at 00, so PostgreSQL's 150004 gives 15.00.0004;
                    // DB2 fills that field with its own release.
                    serverVersion = string.Format("{0:00}.{1:00}.{2:0000}", num / 10000, 0, num % 10000);
                }
            }
        }

        public override void Close()
        {
            if (Odbc != null)
                Odbc.Close();
            Odbc = null;
            PackagesFound = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public new DB2Command CreateCommand()
        {
            return new DB2Command("", this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>Only the Tables collection is asked for; the server's schema routine sysibm.sqltables answers it.</summary>
        public override DataTable GetSchema(string collectionName)
        {
            // Any collection but Tables throws here, whereas IBM's DB2Connection also serves
            // others, such as MetaDataCollections and Columns.
            if (!string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
            DB2Command cmd = new DB2Command("SELECT * FROM sysibm.sqltables()", Opened());
            DataTable table = new DataTable("Tables");
            using (DB2DataReader reader = cmd.ExecuteReader())
                table.Load(reader);
            return table;
        }

        /// <summary>
        /// Transactions are refused here; IBM's DB2Connection begins one on the server.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        internal DB2Connection Opened()
        {
            if (Odbc == null)
                throw new InvalidOperationException("The connection is not open.");
            return this;
        }
    }
}
