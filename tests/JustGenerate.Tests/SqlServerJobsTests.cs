// JustGenerate's SQL Server jobs against the SQL Server stand-in (stubs/SqlServer, database JustDemo with the sample of tests/data/sqlserver-sample.sql).
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JustGenerate.Classes;
using JustGenerate.Constants;
using JustGenerate.Data;
using JustGenerate.Forms;
using JustGenerate.Properties;
using MySqlStoredProcGenerator.Data;
using Xunit;

public class SqlServerJobsTests : GenerationJobs
{
    const string SqlServer = "Data Source=127.0.0.1,1433;Initial Catalog=JustDemo;User ID=justgen;Password=justgen";

    public SqlServerJobsTests()
    {
        Settings.Default.SqlServerConnection = SqlServer;
    }

    /// <summary>Runs each statement through the stand-in, then returns the procedures SYSOBJECTS lists.</summary>
    static List<string> Procedures(params string[] statements)
    {
        var names = new List<string>();
        using (var conn = new SqlConnection(SqlServer))
        {
            conn.Open();
            foreach (var statement in statements)
                new SqlCommand(statement, conn).ExecuteNonQuery();
            var cmd = new SqlCommand("SELECT NAME FROM SYSOBJECTS WHERE XTYPE = @type ORDER BY NAME", conn);
            cmd.Parameters.AddWithValue("@type", "P");
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
        }
        return names;
    }

    static void DropAllProcedures()
    {
        Procedures(Procedures().Select(name => "DROP PROCEDURE dbo." + name).ToArray());
    }

    [Fact]
    public void RefreshedTableGeneratesInCSharpAndVB()
    {
        using (var form = OpenWith("SQLSERVER"))
        {
            Ui.Get<TextBox>(form, "txtNamespace").Text = "Shop";
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            Assert.Equal(new object[] { "Customer", "CustomerOrder" }, list.Items.Cast<object>());
            list.SetItemChecked(list.Items.IndexOf("Customer"), true);
            Ui.Click(form, "btSelectInto_Click");
            Assert.Equal(new object[] { "CustomerOrder" }, list.Items.Cast<object>());
            Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping.Single(r => r.DBTableName == "Customer").ObjectName = "Client";
            foreach (var csharp in new[] { true, false })
            {
                Ui.Get<RadioButton>(form, csharp ? "rbCSharp" : "rbVB").Checked = true;
                Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            }
        }
        var script = Read("StoredProc", "GeneratedSP.sql");
        Assert.Contains("CREATE PROCEDURE dbo.CustomerInsert(", script);
        Assert.Contains("@CustomerId int OUTPUT", script);
        Assert.Contains("@Notes nvarchar(MAX)", script);
        Assert.Contains("@Name varchar(50)", script);
        Assert.Contains("SET @CustomerId = SCOPE_IDENTITY();", script);
        Assert.Contains("WHERE [CustomerId] = @CustomerId", script);
        Assert.Contains("SqlConnection", Read("DataAccessLayer", "ClientData.cs"));
        Assert.Contains("Public Property Photo() As Byte()", Read("DataAccessLayer", "Client.vb"));
        var vbData = Read("DataAccessLayer", "ClientData.vb");
        Assert.Matches(@"Public Class ClientData\r?\n\t\tImplements IDisposable", vbData);
        Assert.Contains("IIf(client.Email is Nothing, CObj(DBNull.Value), CObj(client.Email))", vbData);
        Assert.DoesNotContain("Implements IClientData", vbData);
        Assert.DoesNotContain("ConnectionStrings(", vbData);
        Assert.Contains("ClientManager", Read("BusinessLayer", "ClientManager.cs"));
        Assert.Contains("connectionString=\"" + SqlServer + "\"", Read("DataAccessLayer", "App.config"));
    }

    [Fact]
    public void GenerateOptionsShapeTheCode()
    {
        using (var form = OpenWith("SQLSERVER"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("CustomerOrder"), true);
            Ui.Click(form, "btSelectInto_Click");
            Ui.Get<ComboBox>(form, "cmbDotNetVersion").SelectedItem = "2.0";
            Ui.Get<CheckBox>(form, "cbUseEntLib").Checked = true;
            Ui.Get<CheckBox>(form, "cbUseTransactions").Checked = true;
            Ui.Get<CheckBox>(form, "cbLogException").Checked = false;
            Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            Assert.Equal(new object[] { "CustomerOrder.cs", "CustomerOrderData.cs", "CustomerOrderManager.cs" }, Ui.Get<ListBox>(form, "lbxGeneratedFiles").Items.Cast<object>());
        }
        Assert.DoesNotContain("System.Linq", Read("DataAccessLayer", "CustomerOrder.cs"));
        var data = Read("DataAccessLayer", "CustomerOrderData.cs");
        Assert.Contains("DatabaseFactory.CreateDatabase()", data);
        Assert.Contains("BeginTransaction()", data);
        Assert.Contains("<loggingConfiguration", Read("DataAccessLayer", "App.config"));
        Assert.False(File.Exists(Path.Combine(output, "DataAccessLayer") + "\\Helper.cs"));
        Assert.False(File.Exists(Path.Combine(output, "DataAccessLayer") + "\\Logger.cs"));
    }

    [Fact]
    public void CustomMethodsFromTheCustomTabAreGenerated()
    {
        Dictionary<string, List<CustomField>> methods;
        Directory.CreateDirectory(output);
        using (var form = OpenWith("SQLSERVER"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefreshTable_Click")));
            var tables = Ui.Get<ListBox>(form, "lbxTables");
            Assert.Equal(new object[] { "Customer", "CustomerOrder" }, tables.Items.Cast<object>());
            Assert.Empty(Ui.Answering(() => tables.SelectedItem = "CustomerOrder"));
            var columns = Ui.Get<CheckedListBox>(form, "cbxColumns");
            Assert.Equal(new object[] { "customerid", "orderid", "quantity", "shippedon", "total" }, columns.Items.Cast<object>());
            Ui.Get<RadioButton>(form, "rbGetBy").Checked = true;
            columns.SetItemChecked(0, true);
            columns.SelectedIndex = 0;
            Assert.Equal("CustomerOrderGetBycustomerid", Ui.Get<TextBox>(form, "txtGetByName").Text);
            Ui.Click(form, "btAdd_Click");
            Assert.Empty(Ui.Answering(() => tables.SelectedItem = "Customer"));
            Ui.Get<RadioButton>(form, "rbUpdateBy").Checked = true;
            columns.SetItemChecked(columns.Items.IndexOf("notes"), true);
            columns.SelectedIndex = columns.Items.IndexOf("notes");
            Ui.Click(form, "btAdd_Click");
            Assert.Equal(new object[] { "CustomerModifyBynotes", "CustomerOrderGetBycustomerid" }, Ui.Get<ListBox>(form, "lbxCustomMethod").Items.Cast<object>());
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("CustomerOrder"), true);
            Ui.Click(form, "btSelectInto_Click");
            // The Custom box stays disabled behind the trial check; the test ticks it as the full version would.
            Ui.Get<CheckBox>(form, "cbCustom").Checked = true;
            foreach (var csharp in new[] { true, false })
            {
                Ui.Get<RadioButton>(form, csharp ? "rbCSharp" : "rbVB").Checked = true;
                Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            }
            methods = new Dictionary<string, List<CustomField>>(Ui.Get<Dictionary<string, List<CustomField>>>(form, "customMethods"));
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnSaveProject_Click"), Ui.FileName(Path.Combine(output, "custom.xml"))));
            var picked = Ui.Get<ListBox>(form, "lbxCustomMethod");
            picked.SelectedIndex = 1;
            Ui.Click(form, "btRemove_Click");
            Assert.Equal(new object[] { "CustomerModifyBynotes" }, picked.Items.Cast<object>());
            Assert.Single(Ui.Get<Dictionary<string, List<CustomField>>>(form, "customMethods"));
        }
        using (var form = OpenWith("SQLSERVER"))
        {
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnOpenProject_Click"), Ui.FileName(Path.Combine(output, "custom.xml"))));
            Assert.Equal(new object[] { "CustomerModifyBynotes", "CustomerOrderGetBycustomerid" }, Ui.Get<ListBox>(form, "lbxCustomMethod").Items.Cast<object>());
            var opened = Ui.Get<Dictionary<string, List<CustomField>>>(form, "customMethods")["CustomerOrderGetBycustomerid"];
            Assert.Equal(methods["CustomerOrderGetBycustomerid"].Select(f => f.Name + f.DBDataType + f.length + f.SpName), opened.Select(f => f.Name + f.DBDataType + f.length + f.SpName));
        }
        var script = Read("StoredProc", "GeneratedSP.sql");
        Assert.Contains("CREATE PROCEDURE dbo.CustomerOrderGetBycustomerid(@customerid int)", script);
        Assert.Contains("WHERE [customerid] = @customerid", script);
        Assert.Contains("CREATE PROCEDURE dbo.CustomerModifyBynotes(@photo varbinary(MAX),@notes nvarchar(MAX),", script);
        Assert.Contains("CustomerOrderGetBycustomerid", Read("DataAccessLayer", "CustomerOrderData.cs"));
        Assert.Matches(@"Function CustomerOrderGetBycustomerid\(ByVal customerid as Integer\?\) As List\(Of CustomerOrder\)\r?\n", Read("DataAccessLayer", "CustomerOrderData.vb"));
    }

    [Fact]
    public void WcfLayerWritesInterfacesAndServiceEntries()
    {
        using (var form = OpenWith("SQLSERVER"))
        {
            Ui.Get<TextBox>(form, "txtNamespace").Text = "Shop";
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("Customer"), true);
            Ui.Click(form, "btSelectInto_Click");
            // The WCF box stays disabled behind the trial check; the test ticks it as the full version would.
            Ui.Get<CheckBox>(form, "cbWCFServices").Checked = true;
            Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
        }
        Assert.Contains("interface ICustomer", Read("DataAccessLayer", "ICustomerData.cs"));
        Assert.Contains("Shop.ICustomer", Read("DataAccessLayer", "App.config"));
    }

    [Fact]
    public void UpdateServerRecordsTheProceduresInTheCatalog()
    {
        DropAllProcedures();
        var crud = new CRUDOptions { Add = true, Delete = true, GetAll = true, GetById = true, Modify = true };
        var generator = new StoredProcGenerator(Enums.DBVersion.SQLSERVER, new[] { "CustomerOrder" }, new Dictionary<string, List<CustomField>>(), crud, "dbo");
        Assert.Equal(5, generator.Create());
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        Assert.Equal(new[] { "CustomerOrderDeleteByOrderId", "CustomerOrderInsert", "CustomerOrderSelect", "CustomerOrderSelectByOrderId", "CustomerOrderUpdate" }, Procedures());
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        Assert.Equal(5, Procedures().Count);
    }

    [Fact]
    public void AFailingScriptAsksForAManualRun()
    {
        DropAllProcedures();
        Directory.CreateDirectory(output);
        string script = Path.Combine(output, "missing.sql");
        File.WriteAllText(script, "CREATE PROCEDURE dbo.First AS SELECT 1\nGO\nDROP PROCEDURE dbo.Missing\nGO\nCREATE PROCEDURE dbo.After AS SELECT 1\nGO\n");
        var e = Assert.Throws<Exception>(() => SqlScriptManager.RunSqlServerScript(script));
        Assert.Equal("Problem running sql script. Please try to run the generated sql script manually", e.Message);
    }

    [Fact]
    public void OpeningAProjectWarnsOfADroppedTable()
    {
        string path = Path.Combine(output, "project.xml");
        Directory.CreateDirectory(output);
        Procedures("DROP TABLE IF EXISTS dbo.\"Discontinued\"", "CREATE TABLE dbo.\"Discontinued\" (\"Id\" int PRIMARY KEY)");
        using (var form = OpenWith("SQLSERVER"))
        {
            Ui.Click(form, "mnNewProject_Click");
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("Customer"), true);
            list.SetItemChecked(list.Items.IndexOf("Discontinued"), true);
            Ui.Click(form, "btSelectInto_Click");
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnSaveProject_Click"), Ui.FileName(path)));
        }
        Procedures("DROP TABLE dbo.\"Discontinued\"");
        using (var form = OpenWith("SQLSERVER"))
        {
            var seen = Ui.Answering(() => Ui.Click(form, "mnOpenProject_Click"), Ui.FileName(path));
            Assert.Equal(2, seen.Count);
            Assert.Equal("Verification Complete|Changes made to the Database produced the following:\nDatabase table Discontinued does not exist or was renamed. REMEDY : Removed object Discontinued from items to generate" + Environment.NewLine, seen[1]);
            Assert.EndsWith(" - project.xml", form.Text);
        }
    }
}
