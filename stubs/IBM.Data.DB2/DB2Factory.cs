// Stand-in for IBM.Data.DB2's DB2Factory: the DbProviderFactory that DbProviderFactories returns for IBM.Data.DB2.
using System.Data.Common;

namespace IBM.Data.DB2
{
    public class DB2Factory : DbProviderFactory
    {
        public static readonly DB2Factory Instance = new DB2Factory();

        protected DB2Factory() { }
    }
}
