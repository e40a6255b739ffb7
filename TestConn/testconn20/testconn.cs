/*
 * Runs a console diagnostic for the DB2 or Informix .NET data provider. Main passes the arguments
 * to ProcessArgs, which either runs a one-shot command (discover, enumerate databases, bind,
 * ASP.NET tips) and returns 1, or records flags and the connection string so that RunSteps can run
 * numbered checks in a fixed order. The steps share static state: PrintVersionInfo loads the
 * provider chosen by bIDS, Connect opens conn or iconn and fills currentServerInfo, and
 * SelectFromTable and GetSchemaTable then query through that same connection, so they depend on a
 * successful Connect. Each step bumps stepNum when it prints its header, and -maxstep compares
 * against that counter to stop early. SubCOM is a transactional serviced component used by the
 * optional MSDTC step, and it reads the registry through Program's helpers.
 */
using System;

// Add a reference to the System.EnterpriseServices.dll assembly, if you have enabled distributed transactions
// Add a reference to the IBM.Data.DB2.dll assembly, if you are using the DB2 .NET data provider
// Add a reference to the IBM.Data.Informix.dll assembly, if you are using the Informix .NET data provider
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using System.EnterpriseServices;
using IBM.Data.DB2;
using System.Security;
using System.Security.Permissions;
using System.Data.Common;
using System.Collections;
using Microsoft.Win32;

namespace TestConn
{
   /// <summary>
   /// Holds all state as static fields set by ProcessArgs and read by the steps; the return code
   /// convention throughout is 0 for pass, 1 for a completed one-shot command, and -1 for failure.
   /// </summary>
   public class Program
   {
      /// <summary>
      /// Only one of conn and iconn is opened per run, chosen by bIDS in Connect; the command,
      /// reader and table fields below follow the same split.
      /// </summary>
      private static DB2Connection conn;
      private static IBM.Data.Informix.IfxConnection iconn;
      private static DB2Command cmd;
      private static IBM.Data.Informix.IfxCommand icmd;
      private static DB2DataReader dr;
      private static IBM.Data.Informix.IfxDataReader idr;
      private static DataTable dt;
      /// <summary>
      /// Step counter shown in each "Step n" header; each step post-increments it while printing,
      /// so after k steps it holds k + 1.
      /// </summary>
      private static int stepNum = 1; 
      /// <summary>
      /// Set by -maxstep; RunSteps only checks it when it is greater than 0, so the default of -1
      /// runs every step.
      /// </summary>
      private static int maxStep = -1; 
      /// <summary>
      /// When set by -nocatch, step exceptions reach the runtime unhandled, so the full stack trace
      /// is shown instead of just the message.
      /// </summary>
      private static bool bNocatch = false; 
      /// <summary>
      /// Selects the Informix provider in PrintVersionInfo, Connect, SelectFromTable and
      /// GetSchemaTable; -idsold sets it together with bIDSOld.
      /// </summary>
      private static bool bIDS = false; 
      private static bool bIDSOld = false; 
      /// <summary>
      /// Set by -dtc, adds the SubCOM transaction step at the end of RunSteps.
      /// </summary>
      private static bool bDTC = false; 
      private static bool bASP = false;
      /// <summary>
      /// The first argument that is not a recognised flag; a second such argument is reported as an
      /// error by ProcessArgs.
      /// </summary>
      private static String connStr = null; 
      /// <summary>
      /// Version part of the strong name that LoadDB2 loads; -specific replaces it and also fills
      /// szSpecific.
      /// </summary>
      private static String szVersion = "9.0.0";
      private static String szSpecific = ""; // specific version
      /// <summary>
      /// Filled by Connect and read by the later steps for the server type, catalog table name and
      /// bind file name.
      /// </summary>
      private static ServerInfo currentServerInfo = null;


      // The main entry point for the application
      [STAThread]
      static int Main(String[] args)
      {
         int rc = 0;
         
         try
         {
            // A non-zero result here is either -1 for bad arguments or 1 for a one-shot command
            // that already ran, and either one skips the test steps.
            rc = ProcessArgs(args);
            if (rc != 0) goto EXIT; 
 
         }
         catch (Exception e)
         {
            Console.WriteLine(e.Message);
            rc = -1; 
            goto EXIT;
         }
         
         // With -nocatch the call is made outside any handler, so an exception ends the process
         // with the runtime's own report instead of "Test failed".
         if (bNocatch) rc = RunSteps();
         else
         {
            try
            {
               rc = RunSteps();
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
               rc = -1; 
            }
            
         }
         // A return code of 1 comes only from ProcessArgs after a one-shot command, so it prints
         // neither "passed" nor "failed" but is still returned as the exit code.
         EXIT:
         if (rc == 0) Console.WriteLine("\n\nTest passed.");
         else if (rc != 1) 
             {
                 Console.WriteLine("\n\nTest failed.");
             }
         return rc;
      }

      /// <summary>
      /// Runs the steps in the order they depend on each other and times each one. A failing step
      /// jumps straight to the exit, so its elapsed time is never printed. After each step stepNum
      /// is compared with maxStep; for example, with -maxstep 2 the counter is 2 after the version
      /// step (not greater) and 3 after Connect, so the run stops after two steps with rc still 0.
      /// </summary>
      private static int RunSteps() 
      {
         DateTime start = DateTime.Now; 
         int rc = PrintVersionInfo(); 
         // The version step returns directly instead of using the shared exit label; the effect is
         // the same.
         if (rc != 0) return rc;

         DateTime end = DateTime.Now; 
         TimeSpan difference = end.Subtract(start); 
         Console.WriteLine("        Elapsed: " + difference.TotalSeconds); 

         // Reaching the step limit leaves rc at 0, so a run shortened by -maxstep still reports
         // "Test passed".
         if (maxStep > 0 && stepNum > maxStep) goto EXIT; 

         start = DateTime.Now;
         rc = Connect();
         if (rc != 0) goto EXIT;
         end = DateTime.Now;
         difference = end.Subtract(start);
         Console.WriteLine("        Elapsed: " + difference.TotalSeconds);
         if (maxStep > 0 && stepNum > maxStep) goto EXIT;

         start = DateTime.Now; 
         rc = SelectFromTable();
         if (rc != 0) goto EXIT;
         end = DateTime.Now;
         difference = end.Subtract(start); 
         Console.WriteLine("        Elapsed: " + difference.TotalSeconds); 
         if (maxStep > 0 && stepNum > maxStep) goto EXIT;

         // currently, this is not meaningfull
         if (currentServerInfo.serverType != "VM" && currentServerInfo.serverType != "VSE")
        {
            start = DateTime.Now;
            rc = GetSchemaTable();
            if (rc != 0) goto EXIT;
            end = DateTime.Now;
            difference = end.Subtract(start);
            Console.WriteLine("        Elapsed: " + difference.TotalSeconds);
            if (maxStep > 0 && stepNum > maxStep) goto EXIT;
        } 
         else
             Console.WriteLine("\n\nSkipping schema functions for this server"); 



         if (bDTC) 
         {
            start = DateTime.Now;
            rc = RunCOM();
            if (rc != 0) goto EXIT;
            end = DateTime.Now;
            difference = end.Subtract(start);
            Console.WriteLine("        Elapsed: "+difference.TotalSeconds);
         }
         
         // bASP is set only by -asp, which also makes ProcessArgs return 1; that means Main skips
         // RunSteps in that case, and this branch is reached only if that changes.
         if (bASP) 
         {
            rc = RunASP();
            if (rc != 0) goto EXIT;
         }
      
         EXIT: 
            return rc; 
      } // RunSteps

      /// <summary>
      /// Opens the connection inside SubCOM, whose Transaction attribute makes the runtime create a
      /// distributed transaction for the call. The result is SubCOM.Open's 0 or -1.
      /// </summary>
      internal static int RunCOM()
      { 
         int rc = 0; // report ok
         Console.WriteLine("\nStep "+stepNum++ +": Creating XA connection");

         // Construct transacted object 
         SubCOM subCOMObject = new SubCOM(); 
 
         rc = subCOMObject.Open(connStr);
         return rc;
      } // RunCOM

      /// <summary>
      /// Walks the arguments in order and stops at the first one that sets rc. One-shot commands
      /// set rc to 1, errors set -1, and flags leave rc at 0 so parsing goes on. Because the
      /// connection string is taken from a bare argument when it is reached, options that test
      /// connStr see it only if it appeared earlier; for example, "&lt;connstr&gt; -enumremotedbs"
      /// enumerates, while "-enumremotedbs &lt;connstr&gt;" reports that a connection string is
      /// needed.
      /// </summary>
      internal static int ProcessArgs(String[] args)
      {
         int rc = 0; // report ok
         int i;
 
         if (args.Length == 0)
         {
            Console.WriteLine("Pass the connection string as an argument. If working with Visual Studio Tools, the connection string can be found in the 'Advanced Properties' tab of DB2Connection");
            rc = -1;
         }
         else
         {
             // The rc == 0 condition means anything after a one-shot command or an error is
             // ignored.
             for (i = 0; i < args.Length && rc == 0; i++)
             {
               String arg = args[i];
               
               if (arg.Equals("-discover"))
               {
                   Discover(); 
                   rc = 1;
               }
               else if (arg.Equals("-enumeratelocaldbs") || arg.Equals("-enumlocaldbs"))
               {
                   // Local enumeration refuses a connection string given earlier, because
                   // EnumerateDBs(false) would treat a non-null connStr as a remote server name.
                   if (connStr != null)
                   {
                       Console.WriteLine("connection string not valid for local db enum");
                       rc = -1; 
                   } 
                   else
                   {
                       EnumerateDBs(false); 
                       rc = 1;
                   }
               }
               else if (arg.Equals("-enumerateremotedbs") || arg.Equals("-enumremotedbs"))
               {
                   if (connStr != null)
                   { 
                       // With connStr set, EnumerateDBs(false) takes its remote branch and uses
                       // the whole string as the server name.
                       EnumerateDBs(false);
                       rc = 1;
                   }
                   else
                   {
                       Console.WriteLine("connection string needs to be specified for remote dbs"); 
                       rc = -1;
                   }
               }
               else if (arg.Equals("-enumeratedbs") || arg.Equals("-enumdbs"))
               {
                   EnumerateDBs(true); 
                   rc = 1;
               }
               else if (arg.Equals("-nocatch"))
               {
                   Console.WriteLine("skipping try / catch");
                   bNocatch = true;
               }
               else if (arg.Equals("-dtc"))
               {
                   Console.WriteLine("adding MSDTC step");
                   bDTC = true;
               }
               else if (arg.Equals("-asp"))
               {
                   Console.WriteLine("printing ASP.NET tips"); 
                   bASP = true;
                   // The tips are printed here and rc becomes 1, so the test steps do not run
                   // after -asp.
                   RunASP();
                   rc = 1;
               }
               else if (arg.Equals("-ids"))
               {
                   Console.WriteLine("using IBM.Data.Informix provider");
                   bIDS = true; 
               }
               else if (arg.Equals("-u2"))
               {
                   Console.WriteLine("using IBM.Data.DB2 provider for U2 Data Server"); 
               }
               else if (arg.Equals("-idsold"))
               {
                   Console.WriteLine("using SQLI IBM.Data.Informix provider");
                   bIDSOld = true; 
                   bIDS = true; 
               }
               else if (arg.Equals("-specific"))
               {
                   szVersion = args[i + 1];
                   szSpecific = "." + szVersion;
                   ++i; 
               }
               else if (arg.Equals("-maxstep"))
               {
                   String num = args[i + 1];
                   // int.Parse throws on a non-numeric value; Main catches that around ProcessArgs
                   // and returns -1.
                   maxStep = int.Parse(num);
                   Console.WriteLine("max step " + maxStep);
                   ++i; 
               }
               else if (arg.Equals("-bind"))
               {
                   // The count check is on the whole argument array, so -bind must be the only
                   // option: "-bind db file" is 3 entries and the long form with host, port, user
                   // and password is 7.
                   if (7 != args.Length && 3 != args.Length)
                   {
                       Console.WriteLine("-bind usage:");
                       Console.WriteLine("\t-bind <dbname> <bndFile> [<host> <port> <UID> <PWD>]"); 
                       rc = -1; 
                   }
                   else
                   {
                       String szDBName = args[i + 1];
                       String szBNDFile = args[i + 2];
                       String szHost = null;
                       String szPort = null;
                       String szUID = null;
                       String szPWD = null;
                       
                       if (3 < args.Length)
                       {
                           szHost = args[i + 3];
                           szPort = args[i + 4];
                           szUID = args[i + 5];
                           szPWD = args[i + 6];
                           // Together with the +2 below this skips all six consumed arguments in
                           // the long form, or just the two in the short form, so the loop resumes
                           // past them.
                           i = i + 4;
                       }

                       i = i + 2;

                       try
                       {
                           // Host, port, user and password stay null in the three-argument form.
                           // Success returns 1 so that no test steps follow.
                           DB2ConnPool.BindPkg(szDBName, szBNDFile, szHost, szPort, szUID, szPWD);
                           rc = 1; 
                       }
                       catch (Exception e)
                       {
                           Console.WriteLine("Bind Failed with this exception:\n");
                           Console.WriteLine(e.ToString());
                           rc = -1;
                       }
                   }
               }
               else
               {
                   if (null == connStr) connStr = arg; 
                   else 
                   {
                       // The existing connection string is printed with its password masked.
                       Console.WriteLine("ERROR unknown arg " + arg + ", conn string already set as " + HidePassword(connStr)); 
                       rc = -1;
                   }
               }
            }
         }

         return rc;
      }

      /// <summary>
      /// Masks the value of a password keyword without regard to case and keeps the keyword and
      /// everything outside its value. For example, "Database=db;Password=abc;Server=h" becomes
      /// "Database=db;Password=********;Server=h", because group a keeps "Password=" and group b,
      /// the text up to the next semicolon, is replaced.
      /// </summary>
      private static String HidePassword(String s)
      {
         if (s == null) return s;
         return Regex.Replace(s, "(?in:(?<a>\\s*password\\s*=)(?<b>[^;]*))", "${a}********");
      }

      /// <summary>
      /// Prints the runtime version and then loads the selected provider. An assembly load failure
      /// is turned into rc -1 here unless -nocatch is set, in which case it propagates.
      /// </summary>
      internal static int PrintVersionInfo()
      {
         int rc = 0; // report ok
         Console.WriteLine("\nStep "+stepNum++ +": Printing version info");
         Console.WriteLine("\t.NET Framework version: " + System.Environment.Version.ToString());  
         if (bNocatch)
         {
            if (!bIDS)
                LoadDB2();
            else LoadIDS();
         }
         else
         {
            try
            {
               if (!bIDS)
               LoadDB2();
               else LoadIDS();
            }
            catch (Exception e)
            {
               rc = -1;

               // A message containing "was not found" is treated as an assembly load failure, and
               // the extra hint points to -nocatch for the full exception.
               if (e.Message.IndexOf("was not found") != -1)
               {
                  Console.WriteLine("\nUnable to load assembly error");
                  Console.WriteLine("To get extra output, try running with the -nocatch flag\n");
               }


               Console.WriteLine("\t" + e.Message);
            }
         }
         return rc;
      } // PrintVersionInfo


      /// <summary>
      /// Loads the DB2 provider by strong name built from szSpecific and szVersion, so a missing or
      /// mismatched assembly throws before anything else runs. It then prints the pool's capability
      /// bits and build string, and checks that the invariant name resolves to DB2Factory.
      /// </summary>
      internal static void LoadDB2()
      {
         Console.WriteLine("\tDB2 .NET provider version: " + System.Reflection.Assembly.Load("IBM.Data.DB2" + szSpecific + ", Version=" + szVersion + ".2, Culture=neutral, PublicKeyToken=7c307b91aa13d208").GetName().Version.ToString());                  
         DB2ConnPool p = new DB2ConnPool();
         DB2ConnPool.DB2_PROV_FUNC provFunc;
         provFunc = DB2ConnPool.GetProvFunc();
         Console.WriteLine("\tCapability bits: " + provFunc.ToString()); 

         String buildNumber = DB2ConnPool.GetVersion();
         Console.WriteLine("\tBuild: " + buildNumber);

         // Factory lookup problems are only printed; they never change the step result, because
         // this method returns nothing.
         try
         {
             DbProviderFactory f = DbProviderFactories.GetFactory("IBM.Data.DB2");
             if (f is DB2Factory)
                 Console.WriteLine("\tFactory for invairant name IBM.Data.DB2 verified");
             else Console.WriteLine("\tERROR - Factory lookup failed"); 
         }
         catch (Exception e)
         {
             Console.WriteLine("\tERROR - Factory lookup failed - exception");
             Console.WriteLine("\t   " + e.Message);
         }
      }

      internal static void LoadIDS()
      {
         // The default Informix path loads the version 9 assembly and prints capability bits and
         // build. With -idsold only the version 3 assembly's version is printed.
         if (!bIDSOld)
         {
             Console.WriteLine("\tIDS .NET provider version: " + System.Reflection.Assembly.Load("IBM.Data.Informix, Version=9.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208").GetName().Version.ToString());
             IBM.Data.Informix.IfxConnPool p = new IBM.Data.Informix.IfxConnPool();
             IBM.Data.Informix.IfxConnPool.IFX_PROV_FUNC provFunc;
             provFunc = IBM.Data.Informix.IfxConnPool.GetProvFunc();
             Console.WriteLine("\tCapability bits: " + provFunc.ToString());

             String buildNumber = IBM.Data.Informix.IfxConnPool.GetVersion();
             Console.WriteLine("\tBuild: " + buildNumber);
         }
         else
         {
            Console.WriteLine("\tIDS .NET provider version: " + System.Reflection.Assembly.Load("IBM.Data.Informix, Version=3.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208").GetName().Version.ToString());
         }

         // As for DB2, a failed factory check is only reported and does not fail the step.
         try
         {
             DbProviderFactory f = DbProviderFactories.GetFactory("IBM.Data.Informix");
             if (f is IBM.Data.Informix.IfxFactory)
                 Console.WriteLine("\tFactory for invairant name IBM.Data.Informix verified");
             else Console.WriteLine("\tERROR - Factory lookup failed"); 
         }
         catch (Exception e)
         {
             Console.WriteLine("\tERROR - Factory lookup failed - exception");
             Console.WriteLine("\t   " + e.Message);
         }
      }

      /// <summary>
      /// Lists the instances found by DB2Enumerator, one per line, printing "LocalHost" when an
      /// instance has no server name. The count exists only to report an empty result.
      /// </summary>
      internal static void Discover()
      {
          Console.WriteLine("Running discover ..."); 
         int count = 0; 
         ArrayList ret = DB2Enumerator.EnumInstances();
         foreach (DB2Enumerator.DB2EnumInstance inst in ret)
         {
            count++; 
            Console.Write(inst.InstanceName + "\t"); 
            if (null == inst.Server)
               Console.WriteLine("LocalHost"); 
            else
               Console.WriteLine(inst.Server); 
         }
         if (count == 0)
         {
            Console.WriteLine("   no instances found"); 
         }
      }

      /// <summary>
      /// Chooses one of three enumerations. With bDefault set, GetDataSources(false) runs. Without
      /// it, a non-null connStr is used as a remote server name, and otherwise GetDataSources(true)
      /// lists local databases. Each row prints alias, name, location, server and service, tab
      /// separated, with DBNull shown as "Null".
      /// </summary>
      internal static void EnumerateDBs(bool bDefault)
      {
         bool local = false; 
         bool remote = false;
         String serverName = null;
         DB2DataSourceEnumerator instance = DB2DataSourceEnumerator.Instance; 
         if (!bDefault)
         {
             if (null != connStr)
             {
                 remote = true;
                 serverName = connStr;
                 Console.WriteLine("Enumerating dbs on " + serverName + ":");
             }
             else
             {
                 local = true;
                 Console.WriteLine("Enumerating local dbs:");
             }
         }
         else Console.WriteLine("Enumerating dbs:"); 
         DataTable t; 
         // On an enumeration exception only the message is printed and the method returns, so the
         // "no databases" line is not reached.
         try {
         if (remote)
         {
            t = instance.GetDataSources(serverName, null, null, null);
         }
         else
         {
            t = instance.GetDataSources(local); 
         }
         }
         catch (Exception e)
         {
            Console.WriteLine(e.Message);
            return; 
         }

         foreach (DataRow r in t.Rows)
         {
            if (r[DB2DataSourceEnumerator.DATASOURCE_DBALIAS] is System.DBNull)
               Console.Write("Null\t");
            else Console.Write(r[DB2DataSourceEnumerator.DATASOURCE_DBALIAS] + "\t"); 

            if (r[DB2DataSourceEnumerator.DATASOURCE_DBNAME] is System.DBNull)
               Console.Write("Null\t");
            else Console.Write(r[DB2DataSourceEnumerator.DATASOURCE_DBNAME] + "\t"); 
            
            if (r[DB2DataSourceEnumerator.DATASOURCE_DBLOCATION] is System.DBNull)
               Console.Write("Null\t");
            else Console.Write(r[DB2DataSourceEnumerator.DATASOURCE_DBLOCATION] + "\t"); 
            
            if (r[DB2DataSourceEnumerator.DATASOURCE_SERVERNAME] is System.DBNull)
               Console.Write("Null\t");
            else Console.Write(r[DB2DataSourceEnumerator.DATASOURCE_SERVERNAME] + "\t"); 
            
            if (r[DB2DataSourceEnumerator.DATASOURCE_SERVICE] is System.DBNull)
               Console.WriteLine("Null");
            else Console.WriteLine(r[DB2DataSourceEnumerator.DATASOURCE_SERVICE]); 
         }

         if (t.Rows.Count == 0)
         {
            Console.WriteLine("   no databases found");
         }
      }

      /// <summary>
      /// Opens the connection for the selected provider and records the server type and version in
      /// currentServerInfo for the later steps. On failure it picks its advice from substrings of
      /// the exception message and returns -1.
      /// </summary>
      internal static int Connect()
      {
         // For C#, \ must be escaped as \\ unless a verbatim string literal notation is used. 
         String searchString; 

         // These patterns are used only to diagnose an "Invalid argument" failure; each one checks
         // whether its keyword appears, ignoring case and spaces around the name.
         searchString = "(?in:(?<a>\\s*server\\s*=)(?<b>[^;]*);?)";  
         Regex serverRegex = new Regex(searchString);

         searchString = "(?in:(?<a>\\s*database\\s*=)(?<b>[^;]*);?)";  
         Regex databaseRegex = new Regex(searchString);

         searchString = "(?in:(?<a>\\s*user id\\s*=)(?<b>[^;]*);?)";  
         Regex user_id_Regex = new Regex(searchString);

         searchString = "(?in:(?<a>\\s*userid\\s*=)(?<b>[^;]*);?)";  
         Regex userid_Regex = new Regex(searchString);

         searchString = "(?in:(?<a>\\s*password\\s*=)(?<b>[^;]*);?)";  
         Regex passwordRegex = new Regex(searchString);

         int rc = 0;
         Console.WriteLine(  "\nStep "+stepNum++ +": Connecting using \"" + HidePassword(connStr) + "\"");

        try
         {
            if (bIDS)
            {
                iconn = new IBM.Data.Informix.IfxConnection(connStr);
                iconn.Open();
                currentServerInfo = ServerInfo.GetServerInfo(iconn.ServerType, iconn.ServerVersion); 
            }
            else
            {
                conn = new DB2Connection(connStr);
                conn.Open();
                currentServerInfo = ServerInfo.GetServerInfo(conn.ServerType, conn.ServerVersion);
            }
            Console.WriteLine("\tServer type and version: " + currentServerInfo.serverType + " " + currentServerInfo.serverVersion);
         }
         catch (Exception e)
         {
            if (e.Message.IndexOf("Invalid argument") != -1)
            {
               Console.WriteLine("Invalid Argument Exception:");
               if (!serverRegex.IsMatch(connStr))
                  Console.WriteLine("\tServer keyword likely missing.");
               if (!databaseRegex.IsMatch(connStr))
                  Console.WriteLine("\tDatabase keyword likely missing.");
               // Either the "user id" or the "userid" spelling counts as present.
               if (!user_id_Regex.IsMatch(connStr) && !userid_Regex.IsMatch(connStr))
                  Console.WriteLine("\tUSERID keyword likely missing.");
               if (!passwordRegex.IsMatch(connStr))
                  Console.WriteLine("\tPassword keyword likely missing.");
               Console.WriteLine("\tConnection string should be of the type 'Database=db2db; Server=mymachine:60000; User ID=db2user; Password=xxxxxxxx");
            }
            else if (e.Message.IndexOf("30081") != -1)
            {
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
                Console.WriteLine("\nServer located, but security error:\n");
                Console.WriteLine(e.Message);
                Console.WriteLine("\nSome things to consider:");
                Console.WriteLine("- is the userid / password combination correct");
                Console.WriteLine("- for a LUW server, is the authentication set");
                Console.WriteLine("  typically this is authentcation server");
            }
            else
            {
               Console.WriteLine("\t" + e.Message);
            }
            rc = -1; 
         }
         return rc; 
      } // Connect

      /// <summary>
      /// Runs a SELECT against the catalog table named in currentServerInfo to prove the provider's
      /// packages work on the server. The reader is opened and closed right away, because only the
      /// successful execution matters.
      /// </summary>
      internal static int SelectFromTable()
      {
         int rc = 0; // report ok
         Console.WriteLine(   "\nStep "+stepNum++ +": Selecting rows from "+ currentServerInfo.systableName + " to validate existance of packages");
         try
         {
            if (bIDS)
            {
               icmd = iconn.CreateCommand();
               icmd.CommandText = "SELECT * FROM " + currentServerInfo.systableName;
               // The FETCH FIRST clause is added for every server type except VM, VSE, IDS,
               // UNIVERSE and UNIDATA; those types get an unlimited SELECT.
               if (currentServerInfo.serverType != "VM" && 
                   currentServerInfo.serverType != "VSE"  &&
                   currentServerInfo.serverType != "IDS" && 
                   currentServerInfo.serverType != "UNIVERSE"  &&
                   currentServerInfo.serverType != "UNIDATA") 
               icmd.CommandText += " FETCH FIRST 5 rows only"; 
               Console.WriteLine("   " + icmd.CommandText);
               idr = icmd.ExecuteReader();
               idr.Close();
            }
            else
            {
                cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT * FROM " + currentServerInfo.systableName;
                if (currentServerInfo.serverType != "VM" && 
                    currentServerInfo.serverType != "VSE"  && 
                    currentServerInfo.serverType != "IDS" && 
                    currentServerInfo.serverType != "UNIVERSE"  &&
                    currentServerInfo.serverType != "UNIDATA") 
                    cmd.CommandText += " FETCH FIRST 5 rows only";
                Console.WriteLine("   " + cmd.CommandText);
                dr = cmd.ExecuteReader();
                dr.Close();
            }
         }
         catch (Exception e)
         {
            rc = -1; 
            Console.WriteLine(e.Message);
            // Package-binding advice is shown only when the message contains both "Package" and
            // "NULLID"; any other error just prints its message with rc -1.
            if (e.Message.IndexOf("Package") != -1 && e.Message.IndexOf("NULLID") != -1)
               {
               Console.WriteLine("Packages not bound. To resolve the problem, try the following:");
               Console.WriteLine("\t testconn -bind <dbname> @" + currentServerInfo.bndFile  + " <host> <port> <UID> <PWD>"); 
               Console.WriteLine("or try:");
                     Console.WriteLine("\topen a db2 command window (db2cmd)");
                     Console.WriteLine("\tconnect to the server (this may involve catalog node, catalog database)");
                     Console.WriteLine("\t   catalog tcpip node remnode remote <remote ip or address> server 446");
                     Console.WriteLine("\t   catalog dcs database remdb as <remote db name>");
                     Console.WriteLine("\t   catalog database remdb as remdb at node remnode authentication DCS");
                     Console.WriteLine("\tcd %db2path%\\bnd");
                     Console.WriteLine("\tdb2 bind @" + currentServerInfo.bndFile + " sqlerror continue grant public");
                     Console.WriteLine("\tdb2 commit");
                     Console.WriteLine("\tdb2 disconnect all");
                  }
         }
         return rc; 
      }

      /// <summary>
      /// Fetches the Tables schema collection through the open connection into the static dt to
      /// check that the server's schema routines exist.
      /// </summary>
      internal static int GetSchemaTable()
      {
         int rc = 0; // report ok
         Console.WriteLine(   "\nStep "+stepNum++ +": Calling GetSchema for tables to validate existance of schema functions");
         try
         {
            if (bIDS)
                dt = iconn.GetSchema(IBM.Data.Informix.IfxMetaDataCollectionNames.Tables);
            else dt = conn.GetSchema(DB2MetaDataCollectionNames.Tables); 
         }
         catch (Exception e)
         {
            rc = -1; 
            Console.WriteLine(e.Message);
            // A message containing "444" or "204" is treated as missing schema routines. The
            // iSeries fix list is shown only when the provider reported the server type as "AS".
            if (e.Message.IndexOf("444") != -1 || e.Message.IndexOf("204") != -1)
            {
               Console.WriteLine("\nSchema routines or a component of them are missing");
               if (currentServerInfo.serverTypeReportedByProvider == "AS")
               {
                  Console.WriteLine("For iSeries, the following PTFs are required:");
                  Console.WriteLine("\tV5R1 - SI08452, SI07944");
                  Console.WriteLine("\tV5R2 - SI08451, SI08479, SI08478, SI07989 "); 
               } 
               else
               {
                  Console.WriteLine("\tContact your system support staff"); 
               }
            }
         }
         return rc; 
      }

      /// <summary>
      /// Prints fixed troubleshooting text and always returns 0.
      /// </summary>
      internal static int RunASP()
      {
         int rc = 0; // report ok
         Console.WriteLine("\nHere is a series of ASP.NET debuggng tips:"); 

         Console.WriteLine("   SQL1224N received when an ASP.NET application attempts to connect"); 
         Console.WriteLine("      Add the ASP.NET userid (usually ASPNET) to the DB2USERS group"); 
         
         Console.WriteLine("   SQL30082N received when an ASP.NET application attempts to connect"); 
         Console.WriteLine("      Start the DB2 Security Service");

         Console.WriteLine("   Type initializer for DB2Connection threw an exception about registry access"); 
         Console.WriteLine("   within the SOAP Protocol");
         Console.WriteLine("      This is a MS issue and doing the following may assist"); 
         Console.WriteLine("         Run regedit and locate the key"); 
         Console.WriteLine("         HKLM\\SYSTEM\\CurrentControlSet\\Services\\Eventlog\\Application");
         Console.WriteLine("         Add a new key under Application with a name of TEST");

         Console.WriteLine("   For IIS versions < 6 this MS article may fix some permission problems:");
         Console.WriteLine("   http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnnetsec/html/SecNetHT01.asp?frame=true"); 

         Console.WriteLine("\n   If the above do not work, check the event log for additional details"); 
         return rc; 
      }// RunASP

      /// <summary>
      /// Reads one string value under HKEY_LOCAL_MACHINE. It returns null when the subkey is
      /// absent; a value that is not a string makes the cast throw.
      /// </summary>
      internal static string GetRegistryValue(string subKey, string keyName)
      {
         RegistryKey local = Registry.LocalMachine; 
         RegistryKey subKeyHandle = null; 
         string returnValue = null; 
         string totalKeyName = local.Name + "\\" + subKey;
         // Read permission is asserted only for this exact key path, and RevertAssert in the
         // finally block removes the assertion even when the read throws.
         RegistryPermission p = new RegistryPermission(RegistryPermissionAccess.Read, totalKeyName);

         p.Assert(); 
         try
         {
             subKeyHandle = local.OpenSubKey(subKey);
             if (subKeyHandle != null)
             {
                 returnValue = (string)subKeyHandle.GetValue(keyName);
                 subKeyHandle.Close();
             }
         }
         finally
         {
             CodeAccessPermission.RevertAssert();
         }
         return returnValue; 
      }

      /// <summary>
      /// Lists the subkey names under an HKEY_LOCAL_MACHINE key, returning null when that key does
      /// not exist. SubCOM uses the null result to tell a missing key set apart from a missing
      /// value.
      /// </summary>
      internal static string[] GetRegistryKeys(string subKey)
      {
          RegistryKey local = Registry.LocalMachine;
          RegistryKey subKeyHandle = null;
          string[] returnValue = null;
          string totalKeyName = local.Name + "\\" + subKey;
          RegistryPermission p = new RegistryPermission(RegistryPermissionAccess.Read, totalKeyName);

          p.Assert();
          try
          {
              subKeyHandle = local.OpenSubKey(subKey);
              if (subKeyHandle != null)
              {
                  returnValue = subKeyHandle.GetSubKeyNames();
                  subKeyHandle.Close();
              }
          }
          finally
          {
              CodeAccessPermission.RevertAssert();
          }
          return returnValue;
      }

   }

   // DCOM transaction example
   [Transaction(TransactionOption.Required)]
   public class SubCOM : ServicedComponent
   {
      /// <summary>
      /// Opens and closes a DB2 connection inside the component's required transaction, returning 0
      /// on success. On failure it prints the full exception and returns -1. When the text contains
      /// SQL0998 it also checks the distributed transaction XADLL registry entry for the provider's
      /// db2app.dll.
      /// </summary>
      public int Open(string connstr)
      {
          DB2Connection conn = new DB2Connection(connstr);
          try
          {
            conn.Open();
            Console.WriteLine("\n        SubCOM: Connected to database.");
         } 
         catch (Exception e)
         {
            Console.WriteLine("        SubCOM: Failed to open connection to database!");
            String errText;
            String curPath;
            String[] keys;
            String masterKey;

            errText = e.ToString();
            Console.WriteLine(errText + "\n");

            if (errText.IndexOf("SQL0998") != -1)
            {
                curPath = DB2ConnPool.GetHome();
                // Trims any trailing backslash before appending, so a home of "X:\home\" and one
                // of "X:\home" both give "X:\home\bin\db2app.dll".
                if (curPath.EndsWith("\\"))
                    curPath = curPath.TrimEnd(new Char[] { '\\' });
                curPath += "\\bin\\db2app.dll"; 
                Console.WriteLine("        Looking for XADLL key for " + curPath);


                masterKey = "SOFTWARE\\Microsoft\\MSDTC\\XADLL";
                // The key set is checked first. Its absence is reported separately from a missing
                // or wrong value named after the DLL path.
                keys = Program.GetRegistryKeys(masterKey); 
                if (keys != null)
                {
                    string v = Program.GetRegistryValue(masterKey, curPath);
                   if (v != null)
                   {
                      // The entry is correct only when the value named by the path is that same
                      // path; any other text is shown as an incorrect entry.
                      if (v.Equals(curPath))
                      {
                         Console.WriteLine("           Correct entry found");
                         Console.WriteLine("        Check if XA Transactions are enabled:");
                         Console.WriteLine("           Component services, My computer, properties");
                         Console.WriteLine("           MSDTC tab, Security configuration, enable XA Transactions");
                      }
                      else
                      {
                         Console.WriteLine("        Incorrect registry entry for " + curPath + " in " + masterKey);
                         Console.WriteLine("           is: " + v + ", should be " + curPath);
                      }
                   }
                   else
                   {
                         Console.WriteLine("        Missing registry entry for " + curPath + " in " + masterKey);
                   }
                }
                else
                {
                     Console.WriteLine("        Missing registry key set " + masterKey);
                }
            }

            return -1;
         }       
         // The connection is closed only on the success path; the failure branch has already
         // returned.
         conn.Close(); 
         
         Console.WriteLine("        SubCOM: Connection Closed.");
         return 0; // success
      }
   }
}
