// Runs testconn11 and testconn20 with mono from their output folders against the DB2 / Informix stand-ins (stubs/start.sh).
using System.Diagnostics;
using System.IO;
using Xunit;

public class TestConnTests
{
    const string Good = "Database=JUSTDB2;Server=127.0.0.1:5433;User ID=justgen;Password=justgen";

    /// <summary>Runs the program's exe (built beside this test project, same configuration) and returns stdout and stderr.</summary>
    static string Run(string program, params string[] args)
    {
        DirectoryInfo bin = new FileInfo(new System.Uri(typeof(TestConnTests).Assembly.CodeBase).LocalPath).Directory;
        DirectoryInfo root = bin;
        while (!Directory.Exists(Path.Combine(root.FullName, "002_TestConn")))
            root = root.Parent;
        string folder = Path.Combine(root.FullName, program == "testconn11" ? "002_TestConn" : "003_TestConn", "src", "bin", bin.Parent.Name, bin.Name);
        ProcessStartInfo start = new ProcessStartInfo("mono", program + ".exe")
        {
            WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
        };
        foreach (string arg in args)
            start.Arguments += " \"" + arg + "\"";
        using (Process p = Process.Start(start))
        {
            var err = p.StandardError.ReadToEndAsync();
            string output = p.StandardOutput.ReadToEnd() + err.Result;
            Assert.True(p.WaitForExit(60000), output);
            return output;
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
        if (program == "testconn20")
            Assert.Contains("Factory for invairant name IBM.Data.DB2 verified", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void MaxStepStopsAfterConnect(string program)
    {
        string output = Run(program, "-maxstep", "2", Good);
        Assert.Contains("Step 2: Connecting", output);
        Assert.DoesNotContain("Step 3", output);
        Assert.Contains("Test passed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void SpecificVersionNotInstalledFailsToLoad(string program)
    {
        string output = Run(program, "-specific", "8.1.2", Good);
        Assert.Contains("'IBM.Data.DB2.8.1.2, Version=8.1.2.", output);
        Assert.DoesNotContain("Step 2", output);
        Assert.Contains("Test failed.", output);
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void NoCatchLetsTheLoadFailureEscape(string program)
    {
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
    public void EnumeratesDatabasesOfTheDirectory(string program)
    {
        string all = Run(program, "-enumdbs");
        Assert.Contains("JUSTDB2\tJUSTDB2\tLOCAL\t127.0.0.1\t5433", all);
        Assert.Contains("REMOTEDB\tSAMPLE\tREMOTE\tdb2server\t50000", all);
        Assert.DoesNotContain("REMOTEDB", Run(program, "-enumlocaldbs"));
        Assert.Contains("connection string not valid for local db enum", Run(program, Good, "-enumlocaldbs"));
        string remote = Run(program, Good, "-enumremotedbs");
        Assert.Contains("JUSTDB2\tJUSTDB2\tLOCAL", remote);
        Assert.DoesNotContain("REMOTEDB", remote);
        Assert.Contains("connection string needs to be specified for remote dbs", Run(program, "-enumremotedbs"));
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void BindRecordsThePackagesOfTheList(string program)
    {
        Assert.Contains("Package \"NULLID.CLICON\" bound from clicon.bnd.", Run(program, "-bind", "JUSTDB2", "@db2cli.lst"));
        string list = Path.Combine(Path.GetTempPath(), program + "-bind.lst");
        File.WriteAllText(list, "tcpkg1.bnd+\ntcpkg2.bnd\n");
        string output = Run(program, "-bind", "justdb2", "@" + list, "127.0.0.1", "5433", "justgen", "justgen");
        Assert.Contains("Package \"NULLID.TCPKG2\" bound from tcpkg2.bnd.", output);
        Assert.Contains("completed: 2 packages.", output);
        Assert.Contains("-bind usage:", Run(program, "-bind", "JUSTDB2"));
    }

    [Theory, InlineData("testconn11"), InlineData("testconn20")]
    public void DtcStepAndAspTips(string program)
    {
        string output = Run(program, "-dtc", Good);
        Assert.Contains("Step 5: Creating XA connection", output);
        Assert.Contains("SubCOM: Connection Closed.", output);
        Assert.Contains("Test passed.", output);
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
    [InlineData("testconn11", "Database=POSTGRES;Server=127.0.0.1:5433;User ID=justgen;Password=justgen", "Step 3: Selecting rows", "SQL0204N  \"SYSIBM.SYSTABLES\" is an undefined name.")]
    [InlineData("testconn20", "Database=POSTGRES;Server=127.0.0.1:5433;User ID=justgen;Password=justgen", "Step 3: Selecting rows", "SQL0204N  \"SYSIBM.SYSTABLES\" is an undefined name.")]
    public void FailurePrintsItsHints(string program, string connectionString, string hint, string error)
    {
        string output = Run(program, connectionString);
        Assert.Contains(hint, output);
        Assert.Contains(error, output);
        Assert.Contains("Test failed.", output);
    }
}
