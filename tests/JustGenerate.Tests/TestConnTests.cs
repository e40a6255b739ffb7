// Runs testconn11 and testconn20 with mono from their output folders against the DB2 / Informix stand-ins (stubs/start.sh).
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Each test launches one of the two console programs through mono, passes it options and a
/// connection string, and checks the combined output for its step lines, hints and final Test
/// passed or Test failed line. Every case runs against both testconn11 and testconn20.
/// </summary>
public class TestConnTests
{
    /// <summary>
    /// The working connection string is for JUSTDB2 on port 5433. Failure cases change one part of
    /// it, such as the port or the password.
    /// </summary>
    const string Good = "Database=JUSTDB2;Server=127.0.0.1:5433;User ID=justgen;Password=justgen";

    /// <summary>Runs the program's exe (built beside this test project, same configuration) and returns stdout and stderr.</summary>
    static string Run(string program, params string[] args)
    {
        // If the test assembly sits in .../bin/Debug/net48, then bin.Parent.Name is Debug and
        // bin.Name is net48, giving TestConn/testconn11/bin/Debug/net48.
        DirectoryInfo bin = new FileInfo(new System.Uri(typeof(TestConnTests).Assembly.CodeBase).LocalPath).Directory;
        string folder = Path.Combine(Root(), "TestConn", program, "bin", bin.Parent.Name, bin.Name);
        ProcessStartInfo start = new ProcessStartInfo("mono", program + ".exe")
        {
            WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // Each argument is quoted and appended after a space. This keeps a connection string
        // containing User ID as one argument.
        foreach (string arg in args)
            start.Arguments += " \"" + arg + "\"";
        using (Process p = Process.Start(start))
        {
            // Stderr is read asynchronously while stdout is read to its end, so neither pipe fills
            // up and stalls the child process. The result is all of stdout followed by all of
            // stderr, not interleaved.
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd() + err.Result;
            // The process gets up to 60 seconds to exit, and on timeout the captured output
            // becomes the assertion message.
            Assert.True(p.WaitForExit(60000), output);
            return output;
        }
    }

    static string Root()
    {
        DirectoryInfo root = new FileInfo(new System.Uri(typeof(TestConnTests).Assembly.CodeBase).LocalPath).Directory;
        // This walks up from the test assembly's folder to the first ancestor that contains a
        // TestConn folder.
        while (!Directory.Exists(Path.Combine(root.FullName, "TestConn")))
            root = root.Parent;
        return root.FullName;
    }

    /// <summary>Runs psql with these arguments against the stand-ins' PostgreSQL.</summary>
    static void Psql(string args)
    {
        // ON_ERROR_STOP=1 makes psql stop and exit non-zero at the first failing command, and -q
        // suppresses its informational output. Port 5433 is the same server that Good points at.
        ProcessStartInfo start = new ProcessStartInfo("psql", "-q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5433 -U justgen " + args)
        {
            UseShellExecute = false, RedirectStandardError = true
        };
        // The password is passed through the environment so psql does not prompt for it.
        start.EnvironmentVariables["PGPASSWORD"] = "justgen";
        using (Process p = Process.Start(start))
        {
            string error = p.StandardError.ReadToEnd();
            p.WaitForExit();
            // A non-zero exit fails the test, with psql's stderr as the message.
            Assert.True(p.ExitCode == 0, error);
        }
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void NoArgumentPrintsUsage(string program)
    {
        string output = Run(program);
        Assert.Contains("Pass the connection string as an argument.", output);
        Assert.Contains("Test failed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void GoodConnectionRunsAllSteps(string program)
    {
        string output = Run(program, "-u2", Good);
        Assert.Contains("using IBM.Data.DB2 provider for U2 Data Server", output);
        Assert.Contains("Capability bits: Connection, Command, DataReader", output);
        Assert.Contains("Server type and version: DB2/", output);
        Assert.Contains("SELECT * FROM SYSIBM.SYSTABLES FETCH FIRST 5 rows only", output);
        Assert.Contains("Step 4: Calling GetSchema", output);
        Assert.Contains("Elapsed: ", output);
        Assert.Contains("Test passed.", output);
        // Only the testconn20 build prints the factory check.
        if (program == "testconn20")
            Assert.Contains("Factory for invairant name IBM.Data.DB2 verified", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void MaxStepStopsAfterConnect(string program)
    {
        // Stopping at step 2 still counts as a pass.
        string output = Run(program, "-maxstep", "2", Good);
        Assert.Contains("Step 2: Connecting", output);
        Assert.DoesNotContain("Step 3", output);
        Assert.Contains("Test passed.", output);
        // Options may follow the connection string, and a non-numeric step count fails before step
        // 1.
        output = Run(program, Good, "-maxstep", "x");
        Assert.DoesNotContain("Step 1", output);
        Assert.Contains("Test failed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void SpecificVersionNotInstalledFailsToLoad(string program)
    {
        // A named provider version that cannot be loaded fails before the connect step.
        string output = Run(program, "-specific", "8.1.2", Good);
        Assert.Contains("'IBM.Data.DB2.8.1.2, Version=8.1.2.", output);
        Assert.DoesNotContain("Step 2", output);
        Assert.Contains("Test failed.", output);
        // -specific given without a version also fails before step 1.
        output = Run(program, Good, "-specific");
        Assert.DoesNotContain("Step 1", output);
        Assert.Contains("Test failed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void NoCatchLetsTheLoadFailureEscape(string program)
    {
        // With -nocatch the load exception reaches the runtime, so it prints as an unhandled
        // FileNotFoundException and the Test failed line never appears.
        string output = Run(program, "-nocatch", "-specific", "8.1.2", Good);
        Assert.Contains("skipping try / catch", output);
        Assert.Contains("Unhandled Exception:", output);
        Assert.Contains("System.IO.FileNotFoundException", output);
        Assert.DoesNotContain("Test failed.", output);
    }

    [Theory]
    [InlineData("testconn11", "-ids"), InlineData("testconn11", "-idsold")]
    [InlineData("testconn20", "-ids"), InlineData("testconn20", "-idsold")]
    public void InformixProviderRunsAllSteps(string program, string option)
    {
        string output = Run(program, option, Good);
        Assert.Contains("IDS .NET provider version: ", output);
        Assert.Contains("Server type and version: IDS ", output);
        Assert.Contains("SELECT * FROM informix.systables", output);
        Assert.Contains("Test passed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void DiscoverListsInstances(string program)
    {
        Assert.Contains("DB2\tLocalHost", Run(program, "-discover"));
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void EnumerationsPickTheirFormAndPrintEachRow(string program)
    {
        // Without a connection string, -enumdbs prints one tab-separated row per database.
        string all = Run(program, "-enumdbs");
        Assert.Contains("Enumerating dbs:", all);
        Assert.Contains("JUSTDB2\tJUSTDB2\tLOCAL\t127.0.0.1\t5433", all);
        Assert.Contains("Enumerating local dbs:", Run(program, "-enumlocaldbs"));
        // The local enumeration refuses a connection string, and the remote enumeration requires
        // one.
        Assert.Contains("connection string not valid for local db enum", Run(program, Good, "-enumlocaldbs"));
        Assert.Contains("Enumerating dbs on " + Good + ":", Run(program, Good, "-enumremotedbs"));
        Assert.Contains("connection string needs to be specified for remote dbs", Run(program, "-enumremotedbs"));
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void BindHandsOnTheServerOnlyInItsLongForm(string program)
    {
        // The short bind form gives only a database and a list file, and it prints no bind failure
        // and no Test result line.
        string output = Run(program, "-bind", "JUSTDB2", "@db2cli.lst");
        Assert.DoesNotContain("Bind Failed", output);
        Assert.DoesNotContain("Test ", output);
        // Only the long form passes a server, port and credentials, so pointing it at port 1 makes
        // the bind fail.
        Assert.Contains("Bind Failed with this exception:", Run(program, "-bind", "JUSTDB2", "@db2cli.lst", "127.0.0.1", "1", "justgen", "justgen"));
        // Without the list file the program prints the bind usage.
        Assert.Contains("-bind usage:", Run(program, "-bind", "JUSTDB2"));
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void DtcStepAndAspTips(string program)
    {
        // -dtc adds a fifth step that opens and closes an XA connection.
        string output = Run(program, "-dtc", Good);
        Assert.Contains("Step 5: Creating XA connection", output);
        Assert.Contains("SubCOM: Connection Closed.", output);
        Assert.Contains("Test passed.", output);
        // -asp prints the tips and runs no steps.
        output = Run(program, "-asp", Good);
        Assert.Contains("Here is a series of ASP.NET debuggng tips:", output);
        Assert.DoesNotContain("Step 1", output);
        Assert.DoesNotContain("Test ", output);
    }

    [Theory]
    [InlineData("testconn11", "Server=127.0.0.1:5433;User ID=justgen", "Invalid Argument Exception:", "Database keyword likely missing.")]
    [InlineData("testconn20", "Server=127.0.0.1:5433;User ID=justgen", "Invalid Argument Exception:", "Database keyword likely missing.")]
    [InlineData("testconn11", "Database=JUSTDB2;Server=127.0.0.1:1;User ID=justgen;Password=justgen", "Unable to open socket to server", "SQL30081N")]
    [InlineData("testconn20", "Database=JUSTDB2;Server=127.0.0.1:1;User ID=justgen;Password=justgen", "Unable to open socket to server", "SQL30081N")]
    [InlineData("testconn11", "Database=JUSTDB2;Server=127.0.0.1:5433;User ID=justgen;Password=wrong", "Server located, but security error", "SQL30082N")]
    [InlineData("testconn20", "Database=JUSTDB2;Server=127.0.0.1:5433;User ID=justgen;Password=wrong", "Server located, but security error", "SQL30082N")]
    public void FailurePrintsItsHints(string program, string connectionString, string hint, string error)
    {
        // Each failure must print both its hint text and its error code, followed by Test failed.
        string output = Run(program, connectionString);
        Assert.Contains(hint, output);
        Assert.Contains(error, output);
        Assert.Contains("Test failed.", output);
    }

    /// <summary>
    /// A scratch database with the DB2 catalog loaded: before its CLI packages are bound, then bound but without
    /// the schema routine, then without the catalog table the select step reads.
    /// </summary>
    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void CatalogFaultsPrintTheirHints(string program)
    {
        // The scratch database is named after the program, for example testconn11_scratch, and the
        // connection string is the working one with only the database swapped.
        string db = program + "_scratch", connectionString = Good.Replace("JUSTDB2", db);
        // FORCE ends any open sessions so that a database left over from an earlier run can be
        // dropped.
        Psql("-d postgres -c \"DROP DATABASE IF EXISTS " + db + " WITH (FORCE)\" -c \"CREATE DATABASE " + db + "\"");
        // Raising client_min_messages to warning hides the catalog script's notices, leaving only
        // real errors in stderr.
        Psql("-d " + db + " -c \"SET client_min_messages = warning\" -f \"" + Path.Combine(Root(), "stubs", "IBM.Data.DB2", "db2-catalog.sql") + "\"");
        string output = Run(program, connectionString);
        Assert.Contains("SQL0805N  Package \"NULLID.CLICON\" was not found.", output);
        Assert.Contains("Packages not bound. To resolve the problem", output);
        Assert.Contains("Test failed.", output);

        // Binding through the long form at port 5433 must succeed before the later faults can be
        // reached.
        Assert.DoesNotContain("Bind Failed", Run(program, "-bind", db, "@db2cli.lst", "127.0.0.1", "5433", "justgen", "justgen"));
        // Without this schema routine the run gets through the select step and fails at GetSchema.
        Psql("-d " + db + " -c \"DROP FUNCTION sysibm.sqltables\"");
        output = Run(program, connectionString);
        Assert.Contains("Step 4: Calling GetSchema", output);
        Assert.Contains("SQL0204N  \"SYSIBM.SQLTABLES\" is an undefined name.", output);
        Assert.Contains("Schema routines or a component of them are missing", output);
        Assert.Contains("Test failed.", output);

        // Without the catalog view the select step fails, and step 4 is never reached.
        Psql("-d " + db + " -c \"DROP VIEW sysibm.systables\"");
        output = Run(program, connectionString);
        Assert.Contains("SQL0204N  \"SYSIBM.SYSTABLES\" is an undefined name.", output);
        Assert.DoesNotContain("Packages not bound", output);
        Assert.DoesNotContain("Step 4", output);
        Assert.Contains("Test failed.", output);
        // The scratch database is dropped only when every assertion above has passed.
        Psql("-d postgres -c \"DROP DATABASE " + db + " WITH (FORCE)\"");
    }
}
