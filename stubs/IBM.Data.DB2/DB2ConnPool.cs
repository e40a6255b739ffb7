// Stand-in for IBM.Data.DB2's DB2ConnPool: capability bits, build and home read from this provider assembly, and the package bind.
using System;
using System.IO;
using System.Reflection;

namespace IBM.Data.DB2
{
    public class DB2ConnPool
    {
        /// <summary>Parts of ADO.NET the provider offers; a bit is set when the provider assembly holds that class.</summary>
        [Flags]
        public enum DB2_PROV_FUNC
        {
            None = 0, Connection = 1, Command = 2, DataReader = 4, Parameter = 8, Transaction = 16,
            Exception = 32, Factory = 64, DataSourceEnumerator = 128
        }

        public static DB2_PROV_FUNC GetProvFunc()
        {
            return (DB2_PROV_FUNC)Capabilities(typeof(DB2ConnPool).Assembly, "DB2", typeof(DB2_PROV_FUNC));
        }

        /// <summary>The provider's build: the file version it was built with.</summary>
        public static string GetVersion()
        {
            return Build(typeof(DB2ConnPool).Assembly);
        }

        /// <summary>The provider's home: the folder it was installed in (not a shadow copy's), which also holds its directory file and CLI bind list.</summary>
        public static string GetHome()
        {
            return Path.GetDirectoryName(new Uri(typeof(DB2ConnPool).Assembly.CodeBase).LocalPath);
        }

        public static void BindPkg(string dbName, string bndFile, string host, string port, string uid, string pwd)
        {
            DB2Bind.Bind(dbName, bndFile, host, port, uid, pwd);
        }

        internal static long Capabilities(Assembly provider, string prefix, Type flags)
        {
            long bits = 0;
            foreach (string name in Enum.GetNames(flags))
                if (provider.GetType(provider.GetName().Name + "." + prefix + name) != null)
                    bits |= Convert.ToInt64(Enum.Parse(flags, name));
            return bits;
        }

        internal static string Build(Assembly provider)
        {
            AssemblyFileVersionAttribute file = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(provider, typeof(AssemblyFileVersionAttribute));
            return file != null ? file.Version : provider.GetName().Version.ToString();
        }
    }
}
