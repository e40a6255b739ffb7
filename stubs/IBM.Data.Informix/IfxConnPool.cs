// Stand-in for IBM.Data.Informix's IfxConnPool, IfxMetaDataCollectionNames and IfxFactory: read from this provider assembly.
using IBM.Data.DB2;

namespace IBM.Data.Informix
{
    public class IfxConnPool
    {
        /// <summary>Parts of ADO.NET the provider offers; a bit is set when the provider assembly holds that class.</summary>
        [System.Flags]
        public enum IFX_PROV_FUNC
        {
            None = 0, Connection = 1, Command = 2, DataReader = 4, Parameter = 8, Transaction = 16,
            Exception = 32, Factory = 64, DataSourceEnumerator = 128
        }

        public static IFX_PROV_FUNC GetProvFunc()
        {
            return (IFX_PROV_FUNC)DB2ConnPool.Capabilities(typeof(IfxConnPool).Assembly, "Ifx", typeof(IFX_PROV_FUNC));
        }

        public static string GetVersion()
        {
            return DB2ConnPool.Build(typeof(IfxConnPool).Assembly);
        }
    }

    public static class IfxMetaDataCollectionNames
    {
        public const string Tables = "Tables";
    }

    /// <summary>The Informix stand-in is built on the DB2 one, and so is its factory.</summary>
    public sealed class IfxFactory : DB2Factory
    {
        public static readonly new IfxFactory Instance = new IfxFactory();
    }
}
