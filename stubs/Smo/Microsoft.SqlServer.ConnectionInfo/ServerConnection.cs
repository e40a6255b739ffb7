// Stand-in for the management library's ServerConnection: holds the connection string the caller sets.
namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        public string ConnectionString { get; set; }
    }
}
