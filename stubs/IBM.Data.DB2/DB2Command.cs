// Stand-in for IBM.Data.DB2's DB2Command: runs SQL on PostgreSQL through ODBC; procedure DDL is recorded in the DB2 catalog instead.
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace IBM.Data.DB2
{
    public class DB2Command : DbCommand
    {
        private DB2Connection connection;
        private readonly DB2ParameterCollection parameters = new DB2ParameterCollection();

        // CREATE PROCEDURE / DROP PROCEDURE [schema.]name.
        private static readonly Regex ProcedureDdl = new Regex(
            @"^\s*(?<verb>CREATE|DROP)\s+PROCEDURE\s+(?:(?<schema>[\w$#@]+)\s*\.\s*)?(?<name>[\w$#@]+)",
            RegexOptions.IgnoreCase);

        public DB2Command(string cmdText, DB2Connection connection)
        {
            CommandText = cmdText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        /// <summary>
        /// A transaction assigned here is kept but never given to the ODBC command, whereas IBM's
        /// DB2Command runs its statement inside the transaction.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (DB2Connection)value; }
        }

        public new DB2ParameterCollection Parameters { get { return parameters; } }

        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        protected override DbParameter CreateDbParameter()
        {
            return new DB2Parameter();
        }

        public new DB2DataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new DB2DataReader ExecuteReader(CommandBehavior behavior)
        {
            OdbcCommand cmd = Build(CommandText);
            return DB2Exception.Mapped(() => new DB2DataReader(cmd.ExecuteReader(behavior)));
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            Match ddl = ProcedureDdl.Match(CommandText ?? "");
            if (ddl.Success)
                return RecordProcedure(ddl);
            return DB2Exception.Mapped(Build(CommandText).ExecuteNonQuery);
        }

        public override object ExecuteScalar()
        {
            using (DB2DataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        /// <summary>
        /// Cancel does nothing here, while IBM's DB2Command asks the server to stop the running
        /// statement; Prepare likewise does no server work, where IBM's prepares the statement.
        /// </summary>
        public override void Cancel() { }

        public override void Prepare() { }

        /// <summary>
        /// The procedure's text goes to the catalog (sysibm.sysroutines) rather than being run; the catalog
        /// functions report a missing or duplicate procedure as PostgreSQL errors, mapped like any other.
        /// </summary>
        private int RecordProcedure(Match ddl)
        {
            bool drop = ddl.Groups["verb"].Value.Equals("DROP", StringComparison.OrdinalIgnoreCase);
            OdbcCommand cmd = Build(drop ? "select sysibm.drop_procedure(?, ?)" : "select sysibm.create_procedure(?, ?, ?)");
            // DB2 folds the names to upper case; an unqualified one is in the user's schema.
            string schema = ddl.Groups["schema"].Success ? ddl.Groups["schema"].Value : connection.Keys.User;
            cmd.Parameters.AddWithValue("schema", schema.ToUpperInvariant());
            cmd.Parameters.AddWithValue("name", ddl.Groups["name"].Value.ToUpperInvariant());
            if (!drop)
                cmd.Parameters.AddWithValue("text", CommandText.Trim());
            DB2Exception.Mapped(cmd.ExecuteNonQuery);
            return -1;
        }

        private OdbcCommand Build(string sql)
        {
            if (connection == null)
                throw new InvalidOperationException("The command has no connection.");
            DB2Bind.CheckPackages(connection.Opened());
            OdbcCommand cmd = connection.Odbc.CreateCommand();
            cmd.CommandText = sql;
            cmd.CommandTimeout = CommandTimeout;
            foreach (DB2Parameter p in parameters)
                cmd.Parameters.Add(new OdbcParameter(p.ParameterName, p.Value ?? DBNull.Value) { Direction = p.Direction });
            return cmd;
        }
    }
}
