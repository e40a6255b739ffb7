// Stand-in for IBM.Data.DB2's DB2Enumerator: lists the instances named in the stand-in's directory file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace IBM.Data.DB2
{
    public class DB2Enumerator
    {
        public class DB2EnumInstance
        {
            internal DB2EnumInstance(string instanceName, string server)
            {
                InstanceName = instanceName;
                Server = server;
            }

            public string InstanceName { get; private set; }

            /// <summary>Null for an instance on this machine.</summary>
            public string Server { get; private set; }
        }

        public static ArrayList EnumInstances()
        {
            ArrayList instances = new ArrayList();
            foreach (string[] entry in DB2Directory.Entries("instance"))
                instances.Add(new DB2EnumInstance(entry[1], entry.Length > 2 ? entry[2] : null));
            return instances;
        }
    }

    /// <summary>The directory file db2dir.txt in the provider's home: one entry a line, its kind first.</summary>
    internal static class DB2Directory
    {
        internal static IEnumerable<string[]> Entries(string kind)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(DB2ConnPool.GetHome(), "db2dir.txt")))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length > 1 && fields[0] == kind)
                    yield return fields;
            }
        }
    }
}
