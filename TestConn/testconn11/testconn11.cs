/*
 * Runs a command-line check of a DB2 or Informix .NET data provider. Main parses the arguments,
 * then RunSteps runs numbered steps in order: load the provider assembly, open a connection, read
 * from a server catalog table, call GetSchema, and, if asked, open a second connection inside a
 * COM+ transaction. Some arguments instead run a one-shot action (instance discovery, database
 * enumeration, package bind, ASP.NET tips) and end the run, returning 1 when it succeeds. Program
 * keeps its state in static fields: the parsed flags, the connection string, the open connection
 * for the chosen provider, and the ServerInfo that Connect builds from the server's reported type.
 * The later steps use that ServerInfo to pick the catalog table, the row limit and the bind file
 * named in hints, and each failure prints hints chosen by searching the error message text.
 */
using IBM.Data.DB2;
using IBM.Data.Informix;
using System.Data;

namespace TestConn
{
    using System;
    using System.Collections;
    using System.Text.RegularExpressions;
    using System.Reflection;
    using System.EnterpriseServices;

    /// <summary>
    /// Holds what the tool needs to know per server family: the type string the provider reports, a
    /// display type, the bind list file named in package hints, and the catalog table used as a
    /// probe query.
    /// </summary>
    class ServerInfo
    {
        /// <summary>
        /// The raw ServerType string from the connection. GetServerInfo matches on it, and
        /// GetSchemaTable compares it with "AS" to choose the iSeries hint.
        /// </summary>
        internal String serverTypeReportedByProvider = null;
        /// <summary>
        /// The type that RunSteps and SelectFromTable test against "VM", "VSE", "IDS", "UNIVERSE"
        /// and "UNIDATA" to skip the schema step or leave off the row limit.
        /// </summary>
        internal String serverType = null;
        /// <summary>
        /// The list file named in the bind hints that SelectFromTable prints. It is empty for the
        /// IDS and U2 entries, so their hints would show a bare "@".
        /// </summary>
        internal String bndFile = null;
        internal String serverVersion = null;
        /// <summary>
        /// The table that SelectFromTable reads with "SELECT * FROM". A successful query shows that
        /// the provider's packages work on that server.
        /// </summary>
        internal String systableName = null;

        /// <summary>
        /// The version always starts empty here. Only the per-caller copies made in GetServerInfo
        /// get a real version, so the shared static instances keep "".
        /// </summary>
        internal ServerInfo(String serverTypeReportedByProviderVal,
                            String serverTypeVal, String bndFileVal,
                            String systableNameVal)
        {
            serverTypeReportedByProvider = serverTypeReportedByProviderVal;
            serverType = serverTypeVal;
            bndFile = bndFileVal;
            serverVersion = "";
            systableName = systableNameVal;
        }

        /// <summary>
        /// One shared instance per known server type. GetServerInfo returns copies of these
        /// instances, so a change it makes is seen only by that caller.
        /// </summary>
        static ServerInfo os390 = new ServerInfo("DB2", "OS/390", "ddcsmvs.lst",
                                                 "SYSIBM.systables");
        static ServerInfo as400 = new ServerInfo("AS", "AS/400", "ddcs400.lst",
                                                 "QSYS2.SYSTABLES");
        static ServerInfo vm    = new ServerInfo("SQLDS/VM", "VM", 
                                                 "ddcsvm.lst", 
                                                 "SYSTEM.SYSCOLUMNS");
        static ServerInfo vse   = new ServerInfo("SQLDS/VSE", "VSE", 
                                                 "ddcsvse.lst", 
                                                 "SYSTEM.SYSCOLUMNS");
        static ServerInfo ids   = new ServerInfo("IDS", "IDS", "", 
                                                 "informix.systables");
        static ServerInfo u2_uv   = new ServerInfo("UNIVERSE", "UNIVERSE", "", 
                                                 "UV_TABLES");
        static ServerInfo u2_ud   = new ServerInfo("UNIDATA", "UNIDATA", "", 
                                                 "SQLTables");
        /// <summary>
        /// Fallback for any server type not matched below. Each fallback lookup copies it and sets
        /// the copy's empty type strings to the provider's value.
        /// </summary>
        static ServerInfo luw   = new ServerInfo("", "", "db2cli.lst", 
                                                 "SYSIBM.SYSTABLES");

        /// <summary>
        /// Maps the provider's ServerType string to a copy of one of the shared instances and stores
        /// the server version on it. A null type throws a NullReferenceException in the Substring
        /// check.
        /// </summary>
        internal static ServerInfo GetServerInfo(String serverTypeReportedByProviderVal,
                                                 String serverVersionVal)
        {
            // Only the shared instance is picked in each branch. The copy made after the chain is
            // what the caller receives.
            ServerInfo theServerInfo = null;

            if (serverTypeReportedByProviderVal == "DB2")
            {
                theServerInfo = os390;
            }
            else if (serverTypeReportedByProviderVal == "AS")
            {
                theServerInfo = as400;
            }
            else if (serverTypeReportedByProviderVal == "SQLDS/VM")
            {
                theServerInfo = vm;
            }
            else if (serverTypeReportedByProviderVal == "SQLDS/VSE")
            {
                theServerInfo = vse;
            }
            else if (serverTypeReportedByProviderVal.Substring(0,3) == "IDS")
            {
                // This branch is a prefix match, unlike the exact comparisons around it, so any
                // reported type whose first three characters are "IDS" maps to the ids entry.
                theServerInfo = ids;
            }
            else if (serverTypeReportedByProviderVal == "UNIVERSE")
            {
                theServerInfo = u2_uv;
            }
            else if (serverTypeReportedByProviderVal == "UNIDATA")
            {
                theServerInfo = u2_ud;
            }
            else
            {
                // A copy of the shared luw instance takes the reported type.
                theServerInfo = (ServerInfo)luw.MemberwiseClone();
                // For an unmatched type such as "DB2/NT", both type strings on the copy become
                // "DB2/NT", while bndFile stays db2cli.lst and systableName stays
                // SYSIBM.SYSTABLES.
                theServerInfo.serverTypeReportedByProvider = 
                        serverTypeReportedByProviderVal;
                theServerInfo.serverType = serverTypeReportedByProviderVal;
            }
            // Each caller gets its own copy, so a later lookup does not change an earlier one.
            theServerInfo = (ServerInfo)theServerInfo.MemberwiseClone();
            // The version is set only on the copy, so two connections to different server versions
            // each keep their own value.
            theServerInfo.serverVersion = serverVersionVal;

            return theServerInfo;
        }
    }

    /// <summary>
    /// Holds all run state in static fields, so the step methods depend on one another only through
    /// those fields and must be called in the order RunSteps uses.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The next step number to print. Each step method prints its header with the current value
        /// and then increments it, so after the first step it is 2, and RunSteps compares it with
        /// maxStep.
        /// </summary>
        static int stepNum = 1;
        /// <summary>
        /// Set by -maxstep. A value of zero or below, including the default -1, turns the limit
        /// off.
        /// </summary>
        static int maxStep = -1;
        /// <summary>
        /// Set by -nocatch. Main and PrintVersionInfo then call without a try block, so an
        /// exception leaves the process unhandled and shows its full details instead of one message
        /// line.
        /// </summary>
        static bool bNocatch = false;
        /// <summary>
        /// Chooses the Informix classes over the DB2 classes in PrintVersionInfo, Connect,
        /// SelectFromTable and GetSchemaTable. Both -ids and -idsold set it.
        /// </summary>
        static bool bIDS = false;
        /// <summary>
        /// Makes LoadIDS load the fixed older Informix assembly version instead of the default one.
        /// </summary>
        static bool bIDSOld = false;
        /// <summary>
        /// Set by -dtc. It adds the RunCOM step after the schema step.
        /// </summary>
        static bool bDTC = false;
        static bool bASP = false;
        /// <summary>
        /// The first argument that matches no option. The enumeration options also read it as a
        /// host name, and only a value given before them is seen, because arguments are handled
        /// left to right.
        /// </summary>
        static String connStr = null;
        // For the name of the DLL
        static String szVersion = "9.0.0";
        /// <summary>
        /// Empty by default. After "-specific 9.1.0" it becomes ".9.1.0" and is appended to the DB2
        /// assembly name that LoadDB2 builds.
        /// </summary>
        static String szSpecific = "";
        
        /// <summary>
        /// Only the objects for the chosen provider are filled. Connect opens conn or iconn, and
        /// SelectFromTable and GetSchemaTable reuse that same connection, so they work only after
        /// Connect has succeeded.
        /// </summary>
        static DB2Connection conn;
        static IfxConnection iconn;
        static DB2Command cmd;
        static IfxCommand icmd;
        static DB2DataReader dr;
        static IfxDataReader idr;
        static DataTable dt;
        /// <summary>
        /// Null until Connect succeeds. RunSteps, SelectFromTable and GetSchemaTable read it
        /// without a null check, which is why RunSteps stops when Connect fails.
        /// </summary>
        static ServerInfo currentServerInfo = null;
      
        /// <summary>
        /// Returns 0 when all steps pass, 1 when a one-shot argument action such as -discover or
        /// -enumdbs completed, and -1 or another nonzero value on failure.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {

            int retVal = 0;

            try
            {
                // A nonzero result means either an argument error (-1) or a finished one-shot
                // action (1). In both cases no step runs.
                retVal = ProcessArgs(args);

                if (retVal != 0)
                    goto done;

            }
            catch (Exception e)
            {
                // An exception while parsing fails the run without running the steps.
                Console.WriteLine(e.Message);
                retVal =  -1;
                goto done;
            }

            // With -nocatch, an exception from any step is not caught here and ends the process
            // with the runtime's unhandled-exception report.
            if (bNocatch == true)
                retVal = RunSteps();
            else
            {
                try
                {
                    retVal = RunSteps();
                }
                catch ( Exception e1  )
                {
                    Console.WriteLine(e1.Message);
                    retVal = -1;
                }
            }
    // Code 1 prints neither "passed" nor "failed", because a one-shot action is not a test run.
    done:
            if (retVal == 0)
                Console.WriteLine("\n\nTest passed.");
            else if (retVal != 1)
                Console.WriteLine("\n\nTest failed.");

            return retVal;
        }

        /// <summary>
        /// Runs the steps in a fixed order and prints each step's elapsed seconds. It stops at the
        /// first step that returns nonzero, or once the step counter passes maxStep.
        /// </summary>
        static int RunSteps()
        {
            DateTime stepStart = System.DateTime.Now, stepEnd;
            TimeSpan elapsedTime;

            // A failure to load the provider assembly returns at once. No connection is tried and
            // no elapsed time is printed.
            int retVal = PrintVersionInfo();
            if (retVal != 0)
                return retVal;

            stepEnd = System.DateTime.Now;
            elapsedTime = stepEnd.Subtract(stepStart);
            Console.WriteLine("        Elapsed: " + 
                              elapsedTime.TotalSeconds);
            // With "-maxstep 1", stepNum is 2 after the version step, 2 > 1 holds, and the run
            // ends there as a pass. With "-maxstep 2", the run stops after Connect.
            if ((maxStep > 0) && (stepNum > maxStep))
                goto done;

            stepStart = System.DateTime.Now;
            retVal = Connect();
            if (retVal != 0)
                goto done;

            stepEnd = System.DateTime.Now;
            elapsedTime = stepEnd.Subtract(stepStart);
            Console.WriteLine("        Elapsed: " + 
                              elapsedTime.TotalSeconds);
            if ((maxStep > 0) && (stepNum > maxStep))
                goto done;

            stepStart = System.DateTime.Now;
            retVal = SelectFromTable();
            if (retVal != 0)
                goto done;

            stepEnd = System.DateTime.Now;
            elapsedTime = stepEnd.Subtract(stepStart);
            Console.WriteLine("        Elapsed: " + 
                              elapsedTime.TotalSeconds);
            if ((maxStep > 0) && (stepNum > maxStep))
                goto done;

            // The schema step is skipped for the VM and VSE server types. The run then goes on to
            // the optional steps without it being counted as a failure.
            if (currentServerInfo.serverType != "VM" &&
                currentServerInfo.serverType != "VSE")
            {
                stepStart = System.DateTime.Now;
                retVal = GetSchemaTable();
                if (retVal != 0)
                    goto done;

                stepEnd = System.DateTime.Now;
                elapsedTime = stepEnd.Subtract(stepStart);
                Console.WriteLine("        Elapsed: " + 
                                  elapsedTime.TotalSeconds);
                if ((maxStep > 0) && (stepNum > maxStep))
                    goto done;
            }
            else
            {
                Console.WriteLine("\n\nSkipping schema functions for this server");
            }


            // The transaction step runs only with -dtc. No maxStep check follows it.
            if (bDTC == true)
            {
                stepStart = System.DateTime.Now;
                retVal = RunCOM();
                if (retVal != 0)
                    goto done;

                stepEnd = System.DateTime.Now;
                elapsedTime = stepEnd.Subtract(stepStart);
                Console.WriteLine("        Elapsed: " + 
                                  elapsedTime.TotalSeconds);
            }

            // Prints the ASP.NET tips, and RunASP always returns 0, so this never changes the
            // result.
            if (bASP == true)
            {
                retVal = RunASP();
                if (retVal != 0)
                    goto done;
            }

        done:
            return retVal;
        }

        /// <summary>
        /// Opens a second connection with the same connection string through SubCOM. Its
        /// Transaction attribute requires a COM+ transaction, so the open enlists in one. The
        /// result is SubCOM.Open's 0 or -1.
        /// </summary>
        internal static int RunCOM()
        {
            int retVal = 0;
            Console.WriteLine("\nStep " + stepNum++ + ": Creating XA connection");

            SubCOM subcom = new SubCOM();
            retVal = subcom.Open(connStr);

            return retVal;
        }

        /// <summary>
        /// Returns 0 when the run should go on to the steps, 1 when a one-shot action finished, and
        /// -1 on a usage or action error. A missing value after -specific or -maxstep throws out of
        /// here, and Main reports that as a failure.
        /// </summary>
        internal static int ProcessArgs(String[] args)
        {
            int retVal = 0, i;

            // With no arguments there is no connection string, so the run fails before any step.
            if (args.Length == 0)
            {
                Console.WriteLine("Pass the connection string as an argument." +
                   " If working with Visual Studio Tools," +
                   " the connection string can be found in the" +
                   " 'Advanced Properties' tab of DB2Connection");
                retVal = -1;
                goto done;
            }

            // The loop ends as soon as retVal is nonzero. Anything after a one-shot action or an
            // error is ignored.
            for (i = 0 ; ((i < args.Length) && (retVal == 0)) ; i++)
            {
                String currArg = args[i];

                // Lists the instances and ends the run with code 1. No connection string is
                // needed.
                if (currArg.Equals("-discover"))
                {
                    Discover();
                    retVal = 1;
                    continue;
                }

                // Local enumeration refuses a connection string already seen. Because arguments
                // are read in order, one placed after this flag is never checked.
                if (currArg.Equals("-enumeratelocaldbs") || 
                    currArg.Equals("-enumlocaldbs"))
                {
                    if (connStr != null)
                    {
                        Console.WriteLine("connection string not valid" +
                                          " for local db enum");
                        retVal = -1;
                    }
                    else
                    {
                        EnumerateDBs(false);
                        retVal = 1;
                    }
                    continue;
                }

                // Remote enumeration needs the host to appear earlier on the command line.
                // EnumerateDBs(false) then uses connStr as the host name.
                if (currArg.Equals("-enumerateremotedbs") || 
                    currArg.Equals("-enumremotedbs"))
                {
                    if (connStr == null)
                    {
                        Console.WriteLine("connection string needs" +
                                          " to be specified for remote dbs");
                        retVal = -1;
                    }
                    else
                    {
                        EnumerateDBs(false);
                        retVal = 1;
                    }
                    continue;
                }

                // Calls EnumerateDBs(true), which does not look at connStr, so this works with or
                // without one.
                if (currArg.Equals("-enumeratedbs") ||
                    currArg.Equals("-enumdbs"))
                {
                    EnumerateDBs(true);
                    retVal = 1;
                    continue;
                }

                if (currArg.Equals("-nocatch"))
                {
                    Console.WriteLine("skipping try / catch");
                    bNocatch = true;
                    continue;
                }

                if (currArg.Equals("-dtc"))
                {
                    Console.WriteLine("adding MSDTC step");
                    bDTC = true;
                    continue;
                }

                // The tips are printed here and the run ends with code 1, so the RunSteps branch
                // for bASP is not reached through this argument.
                if (currArg.Equals("-asp"))
                {
                    Console.WriteLine("printing ASP.NET tips");
                    bASP = true;
                    RunASP();
                    retVal = 1;
                    continue;
                }

                if (currArg.Equals("-ids"))
                {
                    Console.WriteLine("using IBM.Data.Informix provider");
                    bIDS = true;
                    continue;
                }

                // Only prints a message. The DB2 classes are used anyway because bIDS stays false.
                if (currArg.Equals("-u2"))
                {
                    Console.WriteLine("using IBM.Data.DB2 provider for U2 Data Server");
                    continue;
                }

                // Sets both flags, so every later step uses the Informix classes while LoadIDS
                // takes its older assembly branch.
                if (currArg.Equals("-idsold"))
                {
                    Console.WriteLine("using SQLI IBM.Data.Informix provider");
                    bIDSOld = true;
                    bIDS = true;
                    continue;
                }

                // Consumes the next argument as the version. For example "-specific 9.1.0" gives
                // szVersion "9.1.0" and szSpecific ".9.1.0".
                if (currArg.Equals("-specific"))
                {
                    szVersion = args[++i];
                    szSpecific = "." + szVersion;
                    continue;
                }

                // Consumes the next argument as the step limit. The loop's increment then moves
                // past it.
                if (currArg.Equals("-maxstep"))
                {
                    String maxStepString = args[++i];
                    // int.Parse throws on text that is not a number. Main catches that and fails
                    // the run.
                    maxStep = int.Parse(maxStepString);
                    Console.WriteLine("max step " + maxStep);
                    continue;
                }

                // The count is checked on the whole argument list, so -bind with its values must
                // be the entire command line: 3 items without server details, or 7 with host,
                // port, user and password.
                if (currArg.Equals("-bind"))
                {
                    if (7 != args.Length && 3 != args.Length)
                    {
                        Console.WriteLine("-bind usage:");
                        Console.WriteLine("\t-bind <dbname> <bndFile> " + 
                                          "[<host> <port> <UID> <PWD>]");
                        retVal = -1;
                    }
                    else
                    {
                        String dbname = args[++i];
                        String bndFile = args[++i];
                        String host = null;
                        String port = null;
                        String username = null;
                        String pw = null;

                        // With 7 arguments, the four server values follow the bind file in that
                        // fixed order.
                        if (3 < args.Length)
                        {
                            host = args[++i];
                            port = args[++i];
                            username = args[++i];
                            pw = args[++i];
                        }

                        try
                        {
                            // Any exception from the bind is caught here and turns into -1, so it
                            // never reaches Main's handler.
                            DB2ConnPool.BindPkg(dbname, bndFile, 
                                                host, port, 
                                                username, pw);
                            retVal = 1;
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Bind Failed with this exception:\n");
                            Console.WriteLine(e.ToString());
                            retVal = -1;
                        }
                    }
                    continue;
                }

                // If we are still here, its safe to assume that
                // last argument passed in is the connection string
                if (connStr == null)
                    connStr = currArg;
                else
                {
                    // A second unmatched argument is an error, because only one connection string
                    // is allowed.
                    Console.WriteLine("ERROR unknown arg " + currArg + "," + 
                                      " conn string already set as " + connStr);
                    retVal = -1;
                }
            }

        done:
            return retVal;
        }

        /// <summary>
        /// Prints the runtime version and then loads the chosen provider. A load failure makes the
        /// step return -1, and a "was not found" message adds a hint to try -nocatch.
        /// </summary>
        internal static int PrintVersionInfo()
        {
            int retVal = 0;
            Console.WriteLine("\nStep " + stepNum++ + ": Printing version info");
            Console.WriteLine("\t.NET Framework version: " + 
                              System.Environment.Version.ToString());
            if (bNocatch == true)
            {
                if (false == bIDS)
                    LoadDB2();
                else
                    LoadIDS();
            }
            else
            {
                try
                {
                    if (false == bIDS)
                        LoadDB2();
                    else
                        LoadIDS();
                }
                catch (Exception e)
                {
                    retVal = -1;
                    // Assembly.Load failures for a missing assembly carry "was not found" in their
                    // message. Only those get the extra hint; other messages are printed as they
                    // are.
                    if (e.Message.IndexOf("was not found") != -1)
                    {
                        Console.WriteLine("\nUnable to load assembly error");
                        Console.WriteLine("To get extra output," +
                                          " try running with"
                                          + " the -nocatch flag\n");
                    }
                    Console.WriteLine("\t" + e.Message);
                }
            }
            return retVal;

        }

        /// <summary>
        /// Loads the DB2 assembly by its full strong name rather than by a reference, so the
        /// version chosen with -specific decides which assembly is used.
        /// </summary>
        internal static void LoadDB2()
        {
            Console.WriteLine("\tDB2 .NET provider version: " + 
                              Assembly.Load("IBM.Data.DB2" + szSpecific +
                                            ", Version=" + szVersion +
                                            ".1, Culture=neutral, PublicKeyToken=7c307b91aa13d208")
                                      .GetName().Version.ToString());

            DB2ConnPool connPool = new DB2ConnPool();
            // Prints the provider's capability flags and build string, which come from static
            // calls on DB2ConnPool.
            DB2ConnPool.DB2_PROV_FUNC sqlFunctions  = DB2ConnPool.GetProvFunc();
            Console.WriteLine("\tCapability bits: " + sqlFunctions.ToString());
            String sBuild = DB2ConnPool.GetVersion();
            Console.WriteLine("\tBuild: " + sBuild);
        }

        /// <summary>
        /// Loads the Informix assembly by full name. The version is fixed in both branches, so
        /// -specific has no effect here.
        /// </summary>
        internal static void LoadIDS()
        {
            // The default branch also prints capability bits and the build. The -idsold branch
            // prints only the assembly version.
            if (false == bIDSOld)
            {
                Console.WriteLine("\tIDS .NET provider version: " + 
                                  Assembly.Load("IBM.Data.Informix"+
                                                ", Version=" 
                                                + "9.0.0" +".1" +
                                                ", Culture=neutral, PublicKeyToken=7c307b91aa13d208" )
                                          .GetName().Version.ToString());

                IfxConnPool connPool = new IfxConnPool();
                IfxConnPool.IFX_PROV_FUNC sqlFunctions = IfxConnPool.GetProvFunc();
                Console.WriteLine("\tCapability bits: " + sqlFunctions.ToString());
                String sBuild = IfxConnPool.GetVersion();
                Console.WriteLine("\tBuild: " + sBuild);
            }
            else
            {
                Console.WriteLine("\tIDS .NET provider version: " + 
                                  Assembly.Load("IBM.Data.Informix" +
                                                ", Version=2.81.0.0"
                                                + ", Culture=neutral, PublicKeyToken=7c307b91aa13d208" )
                                          .GetName().Version.ToString());

            }
        }

        /// <summary>
        /// Prints one line per instance: its name, then its server, or "LocalHost" when the server
        /// is null.
        /// </summary>
        internal static void Discover()
        {
            Console.WriteLine("Running discover ...");
            int numInstances = 0;
            ArrayList al = DB2Enumerator.EnumInstances();
            IEnumerator ie = al.GetEnumerator();

            while (ie.MoveNext())
            {
                DB2Enumerator.DB2EnumInstance instanceObj = 
                    (DB2Enumerator.DB2EnumInstance)ie.Current;

                numInstances++;
                Console.Write(instanceObj.InstanceName + "\t");
                if (instanceObj.Server == null)
                    Console.WriteLine("LocalHost");
                else
                    Console.WriteLine(instanceObj.Server);
            }

            // The count exists only to report an empty list.
            if (numInstances == 0)
                Console.WriteLine("   no instances found");

        }

        /// <summary>
        /// With bDefault false, enumerates either the host held in connStr or, when there is none,
        /// local databases only. With bDefault true it calls GetDataSources(false) without looking
        /// at connStr.
        /// </summary>
        internal static void EnumerateDBs(bool bDefault)
        {
            bool bLocalDBs = false, bHost = false;
            String host = null;

            DB2DataSourceEnumerator dbEnum = 
                DB2DataSourceEnumerator.Instance;

            if (false == bDefault)
            {
                if (connStr != null)
                {
                    bHost = true;
                    host = connStr;
                    Console.WriteLine("Enumerating dbs on " + host + ":");
                }
                else
                {
                    bLocalDBs = true;
                    Console.WriteLine("Enumerating local dbs:");
                }
            }
            else
                Console.WriteLine("Enumerating dbs:");
            
            DataTable dbTable;
            try
            {
                // The host form passes null for the remaining three arguments. An exception from
                // either form is printed and ends the method without a table.
                if (bHost == true)
                    dbTable = dbEnum.GetDataSources(host, null, null, null);
                else
                    dbTable = dbEnum.GetDataSources(bLocalDBs);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return;
            }

            // Prints alias, name, location, server and service, tab-separated, one database per
            // line, writing "Null" for any DBNull column.
            foreach (DataRow curDB in dbTable.Rows)
            {
                if (curDB[DB2DataSourceEnumerator.DATASOURCE_DBALIAS] is System.DBNull)
                    Console.Write("Null\t");
                else
                    Console.Write(curDB[DB2DataSourceEnumerator.DATASOURCE_DBALIAS] + "\t");
                if (curDB[DB2DataSourceEnumerator.DATASOURCE_DBNAME] is System.DBNull)
                    Console.Write("Null\t");
                else
                    Console.Write(curDB[DB2DataSourceEnumerator.DATASOURCE_DBNAME] + "\t");
                if (curDB[DB2DataSourceEnumerator.DATASOURCE_DBLOCATION] is System.DBNull)
                    Console.Write("Null\t");
                else
                    Console.Write(curDB[DB2DataSourceEnumerator.DATASOURCE_DBLOCATION] + "\t");
                if (curDB[DB2DataSourceEnumerator.DATASOURCE_SERVERNAME] is System.DBNull)
                    Console.Write("Null\t");
                else
                    Console.Write(curDB[DB2DataSourceEnumerator.DATASOURCE_SERVERNAME] + "\t");
                if (curDB[DB2DataSourceEnumerator.DATASOURCE_SERVICE] is System.DBNull)
                    Console.WriteLine("Null");
                else
                    Console.WriteLine(curDB[DB2DataSourceEnumerator.DATASOURCE_SERVICE]);
            }
            if (dbTable.Rows.Count == 0)
                Console.WriteLine("   no databases found");
        }

        /// <summary>
        /// Opens the connection for the chosen provider and stores its ServerInfo in
        /// currentServerInfo. On failure it prints hints chosen by matching the exception message,
        /// and returns -1.
        /// </summary>
        internal static int Connect()
        {
            // Detects the missing server keyword
            String serverString = "(?in:(?<a>\\s*server\\s*=)(?<b>[^;]*);?)";
            // Detects the missing database keyword
            String dbString = "(?in:(?<a>\\s*database\\s*=)(?<b>[^;]*);?)";
            // Detects the missing userid keyword
            String uidString = "(?in:(?<a>\\s*user id\\s*=)(?<b>[^;]*);?)";
            // A second pattern accepts "userid" written without the space, so either spelling
            // counts as present.
            String uidString2 = "(?in:(?<a>\\s*userid\\s*=)(?<b>[^;]*);?)";
            // Detects the missing password keyword
            String pwdString = "(?in:(?<a>\\s*password\\s*=)(?<b>[^;]*);?)";

            // Each pattern uses (?in:...): i ignores case and n makes only the named groups a and
            // b capture. Group a is the keyword with its "=", and b is the value up to the next
            // ";".
            Regex serverMatch = new Regex(serverString);
            Regex dbMatch = new Regex(dbString);
            Regex uidMatch = new Regex(uidString);
            Regex uidMatch2 = new Regex(uidString2);
            Regex pwdMatch = new Regex(pwdString);

            int retVal = 0;

            // Masks the password in the echoed string by keeping group a and replacing the value.
            // "Password=abc;Database=x" becomes "Password=********;Database=x", and a trailing
            // "Password=abc" becomes "Password=********;".
            String shownConnStr = (connStr == null) ? null :
                                  pwdMatch.Replace(connStr, "${a}********;");
            Console.WriteLine("\nStep " + stepNum++ + ": Connecting using \"" + 
                              shownConnStr + "\"");
            try
            {
                // Both branches pass the connection's ServerType and ServerVersion to
                // GetServerInfo, so the later steps get the same ServerInfo shape whichever
                // provider is used.
                if (bIDS)
                {
                    iconn = new IfxConnection(connStr);
                    iconn.Open();
                    currentServerInfo = 
                      ServerInfo.GetServerInfo(iconn.ServerType, 
                                               iconn.ServerVersion);
                }
                else
                {
                    conn = new DB2Connection(connStr);
                    conn.Open();
                    currentServerInfo = 
                      ServerInfo.GetServerInfo(conn.ServerType, 
                                               conn.ServerVersion);
                }
                Console.WriteLine("\tServer type and version: " + 
                                  currentServerInfo.serverType + " " + 
                                  currentServerInfo.serverVersion);
            }
            catch (Exception e)
            {
                // On an "Invalid argument" message, each keyword pattern is tested against the raw
                // connection string, and a line is printed for each keyword not found.
                if (e.Message.IndexOf("Invalid argument") != -1)
                {
                    Console.WriteLine("Invalid Argument Exception:");
                    if (!serverMatch.IsMatch(connStr))
                        Console.WriteLine("\tServer keyword likely missing.");
                    if (!dbMatch.IsMatch(connStr))
                        Console.WriteLine("\tDatabase keyword likely missing.");
                    if ((!uidMatch.IsMatch(connStr)) &&
                        (!uidMatch2.IsMatch(connStr)))
                        Console.WriteLine("\tUSERID keyword likely missing.");
                    if (!pwdMatch.IsMatch(connStr))
                        Console.WriteLine("\tPassword keyword likely missing.");
                    Console.WriteLine("\tConnection string should be of the" +
                                      " type 'Database=db2db;" + 
                                      " Server=mymachine:60000;" +
                                      " User ID=db2user;" +
                                      " Password=xxxxxxxx");
                }
                else if (e.Message.IndexOf("30081") != -1)
                {
                    // This branch is taken when the message contains "30081", the socket error
                    // code that these hints address.
                    Console.WriteLine("\nUnable to open socket to server:\n");
                    Console.WriteLine(e.Message);
                    Console.WriteLine("\nSome things to consider:");
                    Console.WriteLine("- is the port number correctly specified");
                    Console.WriteLine("  50000 is the default for LUW servers");
                    Console.WriteLine("    svcename dbm cfg parm for LUW servers");
                    Console.WriteLine("  446 is the only port for iSeries servers, default for zSeries");
                    Console.WriteLine("- for a LUW server, is the TCPIP listener started");
                    Console.WriteLine("  db2set DB2COMM=TCPIP, db2stop / db2start");
                }
                else if (e.Message.IndexOf("30082") != -1)
                {
                    // This branch is taken when the message contains "30082", the security error
                    // code.
                    Console.WriteLine("\nServer located, but security error:\n");
                    Console.WriteLine(e.Message);
                    Console.WriteLine("\nSome things to consider:");
                    Console.WriteLine("- is the userid / password combination correct");
                    Console.WriteLine("- for a LUW server, is the authentication set");
                    Console.WriteLine("  typically this is authentcation server");
                }
                else
                    Console.WriteLine("\t" + e.Message);
                // Every failure path returns -1, so RunSteps stops before any step that needs
                // currentServerInfo.
                retVal = -1;
            }

            return retVal;
        }

        /// <summary>
        /// Probes the server by running a query on the catalog table from currentServerInfo. The
        /// reader is opened and closed at once, so a failure can only come from running the
        /// statement, which is what shows whether the packages are bound.
        /// </summary>
        internal static int SelectFromTable()
        {
            int retVal = 0;

            Console.WriteLine("\nStep " + stepNum++ + ": Selecting rows from " + 
                              currentServerInfo.systableName + 
                              " to validate existance of packages");

            try
            {
                if (bIDS)
                {
                    icmd = iconn.CreateCommand();
                    icmd.CommandText = "SELECT * FROM " + 
                                  currentServerInfo.systableName;
                    // The row limit is added for every type except the five listed. For the os390
                    // entry the text is "SELECT * FROM SYSIBM.systables FETCH FIRST 5 rows only",
                    // while an IDS server gets the bare SELECT.
                    if (currentServerInfo.serverType != "VM" && 
                        currentServerInfo.serverType != "VSE" && 
                        currentServerInfo.serverType != "IDS" &&
                        currentServerInfo.serverType != "UNIVERSE" &&
                        currentServerInfo.serverType != "UNIDATA")
                        icmd.CommandText += " FETCH FIRST 5 rows only";
                    Console.WriteLine("   " + icmd.CommandText);
                    // Only success matters here. No rows are read before the reader is closed.
                    idr = icmd.ExecuteReader();
                    idr.Close();
                }
                else
                {
                    cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT * FROM " + 
                                  currentServerInfo.systableName;
                    if (currentServerInfo.serverType != "VM" &&
                        currentServerInfo.serverType != "VSE" &&
                        currentServerInfo.serverType != "IDS" &&
                        currentServerInfo.serverType != "UNIVERSE" &&
                        currentServerInfo.serverType != "UNIDATA")
                        cmd.CommandText += " FETCH FIRST 5 rows only";
                    Console.WriteLine("   " + cmd.CommandText);
                    dr = cmd.ExecuteReader();
                    dr.Close();
                }
            }
            catch (Exception e)
            {
                retVal = -1;
                Console.WriteLine(e.Message);
                // The bind hints are printed only when the message names both "Package" and
                // "NULLID". They use the bndFile of the current server entry.
                if (e.Message.IndexOf("Package") != -1  && e.Message.IndexOf("NULLID") != -1)
                {
                    Console.WriteLine("Packages not bound. To resolve the problem, try the following:");
                    Console.WriteLine("\t testconn -bind <dbname> @" + 
                                      currentServerInfo.bndFile + 
                                      " <host> <port> <UID> <PWD>");
                    Console.WriteLine("or try:");
                    Console.WriteLine("\topen a db2 command window (db2cmd)");
                    Console.WriteLine("\tconnect to the server (this may involve catalog node, catalog database)");
                    Console.WriteLine("\t   catalog tcpip node remnode remote <remote ip or address> server 446");
                    Console.WriteLine("\t   catalog dcs database remdb as <remote db name>");
                    Console.WriteLine("\t   catalog database remdb as remdb at node remnode authentication DCS");
                    Console.WriteLine("\tcd %db2path%\\bnd");
                    Console.WriteLine("\tdb2 bind @" + currentServerInfo.bndFile + 
                                      " sqlerror continue grant public");
                    Console.WriteLine("\tdb2 commit");
                    Console.WriteLine("\tdb2 disconnect all");
                }
            }
            return retVal;
        }

        /// <summary>
        /// Calls GetSchema for the tables collection on the open connection. The returned table is
        /// kept in dt but not inspected; only an exception makes the step fail.
        /// </summary>
        internal static int GetSchemaTable()
        {
            int retVal = 0;
            Console.WriteLine("\nStep " + stepNum++ + 
                              ": Calling GetSchema for tables to validate" +
                              " existance of schema functions");
            // The provider is chosen the same way as in Connect, so the connection opened there is
            // the one used.
            try
            {
                if (bIDS)
                    dt = iconn.GetSchema(IfxMetaDataCollectionNames.Tables);
                else
                    dt = conn.GetSchema(DB2MetaDataCollectionNames.Tables);
            }
            catch (Exception e)
            {
                retVal = -1;
                Console.WriteLine(e.Message);
                // A message containing "444" or "204" leads to the missing-schema-routines hint.
                // Any other message is only printed.
                if (e.Message.IndexOf("444") != -1 ||
                    e.Message.IndexOf("204") != -1 )
                {
                    Console.WriteLine("\nSchema routines or a component of them are missing");
                    // The PTF list is shown only when the provider reported "AS"; every other
                    // server gets the generic support line.
                    if (currentServerInfo.serverTypeReportedByProvider == "AS")
                    {
                        Console.WriteLine("For iSeries, the following PTFs are required:");
                        Console.WriteLine("\tV5R1 - SI08452, SI07944");
                        Console.WriteLine("\tV5R2 - SI08451, SI08479, SI08478, SI07989 ");
                    }
                    else
                        Console.WriteLine("\tContact your system support staff");
                }
            }

            return retVal;
        }

        /// <summary>
        /// Prints fixed troubleshooting text and always returns 0. It needs no connection or state.
        /// </summary>
        internal static int RunASP()
        {
            int retVal = 0;
            Console.WriteLine("\nHere is a series of ASP.NET debuggng tips:");
            Console.WriteLine("   SQL1224N received when an ASP.NET application" +
                              " attempts to connect");
            Console.WriteLine("      Add the ASP.NET userid (usually ASPNET)" +
                              " to the DB2USERS group");
            Console.WriteLine("   SQL30082N received when an ASP.NET" +
                              " application attempts to connect");
            Console.WriteLine("      Start the DB2 Security Service");
            Console.WriteLine("   Type initializer for DB2Connection" +
                              " threw an exception about registry access");
            Console.WriteLine("   within the SOAP Protocol");
            Console.WriteLine("      This is a MS issue and doing the" +
                              " following may assist");
            Console.WriteLine("         Run regedit and locate the key");
            Console.WriteLine("         HKLM\\SYSTEM\\CurrentControlSet\\Services\\Eventlog\\Application");
            Console.WriteLine("         Add a new key under Application" +
                              " with a name of TEST");
            Console.WriteLine("   For IIS versions < 6 this MS article may" +
                              " fix some permission problems:");
            Console.WriteLine("   http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnnetsec/html/SecNetHT01.asp?frame=true");
            Console.WriteLine("\n   If the above do not work, check the" +
                              " event log for additional details");
            return retVal;
        }

        /// <summary>
        /// Reads a string value from a subkey of HKEY_LOCAL_MACHINE. It returns null when the
        /// subkey or the value does not exist.
        /// </summary>
        internal static String GetRegistryValue(String subKey, String keyName)
        {
            Microsoft.Win32.RegistryKey LocalMachineKey =
                Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey Key = null;
            String retVal = null;

            // The permission covers only the full path of this one subkey, for example
            // "HKEY_LOCAL_MACHINE\\SOFTWARE\\..." for the subKey passed in.
            String permString = LocalMachineKey.Name + "\\" + subKey;
            System.Security.Permissions.RegistryPermission tempPerms =
                new System.Security.Permissions.RegistryPermission(System.Security.Permissions.RegistryPermissionAccess.Read, permString);
            // The read permission is asserted before opening the key and reverted in the finally
            // block, so the assertion does not outlive this call even if the read throws.
            tempPerms.Assert();
            try
            {
                Key = LocalMachineKey.OpenSubKey(subKey);
                if (Key != null)
                {
                    retVal = (String)Key.GetValue(keyName);
                    Key.Close();
                }
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }

            return retVal;
        }

        /// <summary>
        /// Returns the names of the child keys of an HKEY_LOCAL_MACHINE subkey, or null when the
        /// subkey is missing. An existing subkey with no children gives an empty array, not null.
        /// </summary>
        internal static String[] GetRegistryKeys(String subKey)
        {
            Microsoft.Win32.RegistryKey LocalMachineKey =
                Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey Key = null;
            String[] retVal = null;

            String permString = LocalMachineKey.Name + "\\" + subKey;
            System.Security.Permissions.RegistryPermission tempPerms =
                new System.Security.Permissions.RegistryPermission(System.Security.Permissions.RegistryPermissionAccess.Read, permString);
            // Uses the same assert-and-revert pattern as GetRegistryValue, scoped to this subkey
            // path.
            tempPerms.Assert();
            try
            {
                Key = LocalMachineKey.OpenSubKey(subKey);
                if (Key != null)
                {
                    retVal = Key.GetSubKeyNames();
                    Key.Close();
                }
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
            return retVal;
        }
    }

    /// <summary>
    /// The Required option makes COM+ run Open inside a transaction, so opening the DB2 connection
    /// there tests whether the provider can enlist in a distributed transaction.
    /// </summary>
    [Transaction(TransactionOption.Required)]
    public class SubCOM : ServicedComponent
    {
        /// <summary>
        /// Returns 0 after opening and closing the connection, or -1 when opening fails. On an
        /// SQL0998 error it also checks the registry entry that points the transaction coordinator
        /// at the provider's XA library.
        /// </summary>
        public int Open(string connstr)
        {
            DB2Connection subconn = new DB2Connection(connstr);

            try                                                   
            {                                                    
                subconn.Open();
                Console.WriteLine("\n        SubCOM: Connected to database.");
            }                                                    
            catch (Exception e)                                        
            {                                                    
                Console.WriteLine("        SubCOM: Failed to open connection to database!");
                String errText = e.ToString();                                      
                Console.WriteLine(errText + "\n");                                  
                // The registry diagnosis runs only when the exception text contains "SQL0998". Any
                // other failure prints the exception and returns -1.
                if (errText.IndexOf("SQL0998") != -1)                  
                {                                                
                    // Builds the expected library path from the provider's home directory. For
                    // example, a home of "D:\\x\\" gives "D:\\x\\bin\\db2app.dll", because the
                    // trailing backslash is trimmed first so the separator is not doubled.
                    String curPath = 
                        DB2ConnPool.GetHome();
                    if (curPath.EndsWith("\\"))
                        curPath = curPath.TrimEnd(new char[] { '\\' });
                    curPath += "\\bin\\db2app.dll";
                    Console.WriteLine("        Looking for XADLL key for " + curPath);
                    String masterKey = "SOFTWARE\\Microsoft\\MSDTC\\XADLL";
                    String[] keys = 
                        Program.GetRegistryKeys(masterKey);
                    // A null result means the XADLL key itself is missing. If it exists, the value
                    // named by the library path is read next.
                    if (keys != null)
                    {
                        // The value name is the library path, and its data is expected to equal
                        // that same path.
                        String val = 
                            Program.GetRegistryValue(masterKey, 
                                                     curPath);

                        // A value with different data is reported as incorrect. A null value is
                        // reported as missing. A matching value leads to the tip to enable XA
                        // transactions.
                        if (val != null)
                            if (val.Equals(curPath))
                            {
                                Console.WriteLine("           Correct entry found");
                                Console.WriteLine("        Check if XA Transactions are enabled:");
                                Console.WriteLine("           Component services, My computer, properties");
                                Console.WriteLine("           MSDTC tab, Security configuration, enable XA Transactions");
                            }
                            else
                            {
                                Console.WriteLine("        Incorrect registry entry for " + curPath + " in " + 
                                                  masterKey);
                                Console.WriteLine("           is: " + val + ", should be " + curPath);
                            }
                        else
                            Console.WriteLine("        Missing registry entry for " + curPath + " in " + 
                                              masterKey);
                    }
                    else
                        Console.WriteLine("        Missing registry key set " + masterKey);
                }                                                
                // Every failure returns -1 here, whatever the registry check finds, so RunCOM
                // fails the run.
                return -1;                                       
            }

            // The connection is closed only on the success path, after which 0 is returned.
            subconn.Close();
            Console.WriteLine("        SubCOM: Connection Closed.");
            return 0;
        }
    }
}
