// Stand-in for the management library's Server / Database: runs a script's GO-separated batches through SqlClient.
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        public Server(ServerConnection connection)
        {
            Databases = new DatabaseCollection(connection);
        }

        public DatabaseCollection Databases { get; }
    }

    public class DatabaseCollection
    {
        private readonly ServerConnection _connection;

        internal DatabaseCollection(ServerConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Any name yields a new Database here, even one the server lacks, where SMO returns null
        /// for a database it cannot find.
        /// </summary>
        public Database this[string name] => new Database(_connection, name);
    }

    public class Database
    {
        private static readonly Regex GoLine = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase);
        private readonly string _connectionString;

        internal Database(ServerConnection connection, string name)
        {
            var builder = new SqlConnectionStringBuilder(connection.ConnectionString) { InitialCatalog = name };
            _connectionString = builder.ConnectionString;
        }

        /// <summary>Runs each batch between GO lines in turn; the first failing batch throws its SqlException.</summary>
        public void ExecuteNonQuery(string sqlCommand)
        {
            using (var conn = new SqlConnection(_connectionString))
            {
                conn.Open();
                foreach (string batch in SplitBatches(sqlCommand))
                {
                    using (var cmd = new SqlCommand(batch, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        private static IEnumerable<string> SplitBatches(string script)
        {
            var batch = new StringBuilder();
            foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
            {
                if (GoLine.IsMatch(line))
                {
                    if (batch.ToString().Trim().Length > 0)
                        yield return batch.ToString();
                    batch.Clear();
                }
                else
                {
                    batch.Append(line).Append('\n');
                }
            }
            if (batch.ToString().Trim().Length > 0)
                yield return batch.ToString();
        }
    }
}
