// JustGenerate's DB2 jobs against the DB2 stand-in (stubs/IBM.Data.DB2, database justdb2 with the sample of tests/data/db2-sample.sql).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IBM.Data.DB2;
using JustGenerate.Classes;
using JustGenerate.Constants;
using JustGenerate.Data;
using JustGenerate.Forms;
using JustGenerate.Properties;
using MySqlStoredProcGenerator.Data;
using Xunit;

/// <summary>
/// Every test here derives from GenerationJobs, so it writes into its own temporary output folder,
/// and Dispose puts the output path and both connection strings back afterwards.
/// </summary>
public class DB2JobsTests : GenerationJobs
{
    const string Db2 = "Server=127.0.0.1:5433;Database=justdb2;UID=justgen;PWD=justgen";

    public DB2JobsTests()
    {
        Settings.Default.DB2Connection = Db2;
    }

    /// <summary>Names of the procedures the catalog holds in schema JUSTDB2, after running sql (with schema as its parameter).</summary>
    static List<string> Procedures(string sql = null)
    {
        // Both queries bind JUSTDB2 to their single ? marker. A caller passes a DELETE to clear
        // the schema's routines, then gets back the names that are left, sorted by routinename.
        var names = new List<string>();
        using (var conn = new DB2Connection(Db2))
        {
            conn.Open();
            // With no statement given, only the listing runs.
            if (sql != null)
            {
                var change = new DB2Command(sql, conn);
                change.Parameters.Add(new DB2Parameter("schema", "JUSTDB2"));
                change.ExecuteNonQuery();
            }
            var cmd = new DB2Command("SELECT routinename FROM sysibm.sysroutines WHERE routineschema = ? ORDER BY routinename", conn);
            cmd.Parameters.Add(new DB2Parameter("schema", "JUSTDB2"));
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
        }
        return names;
    }

    [Fact]
    public void RefreshTablesListsTheDB2Tables()
    {
        using (var form = OpenWith("DB2"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            // The sample database holds exactly these two tables. An empty Answering list means
            // refreshing raised no dialog.
            Assert.Equal(new object[] { "DEPARTMENT", "EMPLOYEE" }, Ui.Get<CheckedListBox>(form, "lbxTable").Items.Cast<object>());
        }
    }

    [Fact]
    public void CustomTabListsTheDB2TablesAndColumns()
    {
        using (var form = OpenWith("DB2"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefreshTable_Click")));
            var tables = Ui.Get<ListBox>(form, "lbxTables");
            Assert.Equal(new object[] { "DEPARTMENT", "EMPLOYEE" }, tables.Items.Cast<object>());
            Assert.Empty(Ui.Answering(() => tables.SelectedItem = "EMPLOYEE"));
            // The column names come back in lower case and sorted, while the table names stay
            // upper case.
            Assert.Equal(new object[] { "bonus", "changed", "empno", "firstname", "hiredate", "lastname", "salary", "starttime", "workdept" },
                Ui.Get<CheckedListBox>(form, "cbxColumns").Items.Cast<object>());
        }
    }

    [Fact]
    public void GenerateOneDB2TableInCSharpAndVB()
    {
        using (var form = OpenWith("DB2"))
        {
            // The schema set here is the one the generated script uses, as in
            // JUSTDB2.EMPLOYEEInsert.
            Ui.Get<TextBox>(form, "txtSchema").Text = "JUSTDB2";
            Ui.Get<TextBox>(form, "txtNamespace").Text = "Shop";
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("EMPLOYEE"), true);
            Ui.Click(form, "btSelectInto_Click");
            // Generates twice into the same output folder, first C# and then VB. Each run must
            // report only the success message, and the later asserts read files from both
            // languages.
            foreach (var csharp in new[] { true, false })
            {
                Ui.Get<RadioButton>(form, csharp ? "rbCSharp" : "rbVB").Checked = true;
                Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            }
        }
        var script = Read("StoredProc", "GeneratedSP.sql");
        Assert.StartsWith("--#Set Terminator @", script);
        // The parameters keep the order the script generator gives the columns, not alphabetical
        // order. EMPNO is the only INOUT parameter among those checked.
        Assert.Contains("CREATE PROCEDURE JUSTDB2.EMPLOYEEInsert(IN p_WORKDEPT INTEGER,IN p_STARTTIME TIME,", script);
        Assert.Contains("INOUT p_EMPNO INTEGER,IN p_CHANGED TIMESTAMP,IN p_BONUS DOUBLE)", script);
        // TIME and TIMESTAMP columns are selected through TIMESTAMP_ISO and aliased back to their
        // own names.
        Assert.Contains("SELECT WORKDEPT, TIMESTAMP_ISO(STARTTIME) as STARTTIME, SALARY, LASTNAME, TIMESTAMP_ISO(HIREDATE) as HIREDATE, " +
            "FIRSTNAME, EMPNO, TIMESTAMP_ISO(CHANGED) as CHANGED", script);
        Assert.Contains("DB2Connection", Read("DataAccessLayer", "EMPLOYEEData.cs"));
        Assert.Contains("eMPLOYEE.Bonus = !reader.IsDBNull(ordinal)? reader.GetDB2Double(ordinal).Value:new Nullable<double>();", Read("DataAccessLayer", "EMPLOYEEData.cs"));
        Assert.Contains("Imports IBM.Data.DB2", Read("DataAccessLayer", "EMPLOYEEData.vb"));
        Assert.Contains("Public Property Workdept() As Integer?", Read("DataAccessLayer", "EMPLOYEE.vb"));
        // SALARY maps to decimal? and BONUS to double?, which agrees with the GetDB2Double read
        // checked above.
        Assert.Contains("public decimal? Salary", Read("DataAccessLayer", "EMPLOYEE.cs"));
        Assert.Contains("public double? Bonus", Read("DataAccessLayer", "EMPLOYEE.cs"));
        Assert.Contains("EMPLOYEEManager", Read("BusinessLayer", "EMPLOYEEManager.cs"));
        Assert.Contains("connectionString=\"" + Db2 + "\" providerName=\"IBM.Data.DB2\"", Read("DataAccessLayer", "App.config"));
    }

    [Fact]
    public void UpdateServerRecordsTheDB2ProceduresOnAFirstRun()
    {
        // Clearing the catalog first makes this a first run. The empty result shows the clearing
        // worked.
        Assert.Empty(Procedures("DELETE FROM sysibm.sysroutines WHERE routineschema = ?"));
        var crud = new CRUDOptions { Add = true, Delete = true, GetAll = true, GetById = true, Modify = true };
        var generator = new StoredProcGenerator(Enums.DBVersion.DB2, new[] { "DEPARTMENT" }, new Dictionary<string, List<CustomField>>(), crud, "JUSTDB2");
        // One table with all five CRUD options set yields five procedures.
        Assert.Equal(5, generator.Create());
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        // The catalog holds the names in upper case, with the key column named in the ...BYDEPTNO
        // procedures.
        Assert.Equal(new[] { "DEPARTMENTDELETEBYDEPTNO", "DEPARTMENTINSERT", "DEPARTMENTSELECT", "DEPARTMENTSELECTBYDEPTNO", "DEPARTMENTUPDATE" }, Procedures());
        // A second UpdateServer raises no dialog and still leaves five routines, so rerunning does
        // not duplicate them.
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        Assert.Equal(5, Procedures().Count);
    }

    [Fact]
    public void ScriptStopsAtAFailureOtherThanAMissingProcedure()
    {
        Procedures("DELETE FROM sysibm.sysroutines WHERE routineschema = ?");
        // The base class deletes the output folder only if it exists, so the folder is created
        // here. Writing the script into it gets it cleaned up with the rest of the test's output.
        Directory.CreateDirectory(output);
        string script = Path.Combine(output, "twice.sql");
        // The DROP targets a procedure that no longer exists. The first CREATE succeeds, the
        // second repeats the same name, and AFTER comes only after that repeat.
        File.WriteAllText(script, "--#Set Terminator @\nDROP PROCEDURE JUSTDB2.TWICE@\n" +
            "CREATE PROCEDURE JUSTDB2.TWICE() LANGUAGE SQL BEGIN END@\nCREATE PROCEDURE JUSTDB2.TWICE() LANGUAGE SQL BEGIN END@\n" +
            "CREATE PROCEDURE JUSTDB2.AFTER() LANGUAGE SQL BEGIN END@\n");
        var e = Assert.Throws<Exception>(() => DB2ScriptManager.RunDB2ServerScript(script));
        Assert.Equal("Problem running Db2 script. Please try to run the generated sql script manually.", e.Message);
        // Only TWICE exists. So the failed DROP did not stop the run, the duplicate CREATE did,
        // and AFTER never ran.
        Assert.Equal(new[] { "TWICE" }, Procedures());
    }
}
