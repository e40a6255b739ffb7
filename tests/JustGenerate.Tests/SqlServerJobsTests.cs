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

/// <summary>
/// Each test opens the main form for the SQLSERVER setting through the base class's OpenWith,
/// drives its controls and private handlers through Ui, and reads the written files back with Read
/// once the form is closed. Tests that add tables or schemas drop them again, because the refresh
/// tests assert that the catalog holds exactly Customer and CustomerOrder.
/// </summary>
public class SqlServerJobsTests : GenerationJobs
{
    /// <summary>
    /// The direct queries in Procedures and the program's saved setting use this same string, so
    /// objects created here are the ones the form reads. The generated App.config is expected to
    /// contain it verbatim.
    /// </summary>
    const string SqlServer = "Data Source=127.0.0.1,1433;Initial Catalog=JustDemo;User ID=justgen;Password=justgen";

    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. It restores the
    /// setting that ColumnsFromAnUnreachableServerShowOnlyTheError replaces with an unreachable
    /// port.
    /// </summary>
    public SqlServerJobsTests()
    {
        Settings.Default.SqlServerConnection = SqlServer;
    }

    /// <summary>Runs each statement through the stand-in, then returns the procedures SYSOBJECTS lists.</summary>
    static List<string> Procedures(params string[] statements)
    {
        var names = new List<string>();
        // The statements and the catalog read share one connection, so the returned list already
        // reflects every statement just run. A statement that fails throws out of the method
        // before anything is listed.
        using (var conn = new SqlConnection(SqlServer))
        {
            conn.Open();
            foreach (var statement in statements)
                new SqlCommand(statement, conn).ExecuteNonQuery();
            // XTYPE P selects stored procedures. ORDER BY NAME gives the sorted order the tests
            // compare against; for example, CustomerOrderDeleteByOrderId sorts before
            // CustomerOrderInsert.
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
        // The inner call runs no statements and only lists the procedure names. The outer call
        // drops each listed procedure and then lists again, and that second result is ignored.
        // With no procedures, the outer call runs no statements.
        Procedures(Procedures().Select(name => "DROP PROCEDURE dbo." + name).ToArray());
    }

    [Fact]
    public void RefreshedTableGeneratesInCSharpAndVB()
    {
        using (var form = OpenWith("SQLSERVER"))
        {
            Ui.Get<TextBox>(form, "txtNamespace").Text = "Shop";
            // Answering returns one entry per modal dialog raised during the action, so an empty
            // result means the refresh showed no message box.
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            // The refresh lists exactly the two sample tables, in this order.
            Assert.Equal(new object[] { "Customer", "CustomerOrder" }, list.Items.Cast<object>());
            list.SetItemChecked(list.Items.IndexOf("Customer"), true);
            Ui.Click(form, "btSelectInto_Click");
            // Select Into moves the checked table out of lbxTable, which leaves only the unchecked
            // one.
            Assert.Equal(new object[] { "CustomerOrder" }, list.Items.Cast<object>());
            // Renaming the mapping row's object to Client is why the data-layer files read below
            // are ClientData and Client rather than Customer.
            Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping.Single(r => r.DBTableName == "Customer").ObjectName = "Client";
            // Generation runs twice into the same output, first as C# and then as VB, and each run
            // must end with exactly the one success message.
            foreach (var csharp in new[] { true, false })
            {
                Ui.Get<RadioButton>(form, csharp ? "rbCSharp" : "rbVB").Checked = true;
                Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            }
        }
        // The generated files are read only after the form has closed and both runs have finished.
        var script = Read("StoredProc", "GeneratedSP.sql");
        Assert.Contains("CREATE PROCEDURE dbo.CustomerInsert(", script);
        // The identity key becomes an OUTPUT parameter, and SCOPE_IDENTITY fills it after the
        // insert.
        Assert.Contains("@CustomerId int OUTPUT", script);
        Assert.Contains("@Notes nvarchar(MAX)", script);
        Assert.Contains("@Name varchar(50)", script);
        Assert.Contains("SET @CustomerId = SCOPE_IDENTITY();", script);
        Assert.Contains("WHERE [CustomerId] = @CustomerId", script);
        // ClientData.cs comes from the C# pass and is still present after the VB pass has written
        // its own files.
        Assert.Contains("SqlConnection", Read("DataAccessLayer", "ClientData.cs"));
        Assert.Contains("Public Property Photo() As Byte()", Read("DataAccessLayer", "Client.vb"));
        var vbData = Read("DataAccessLayer", "ClientData.vb");
        // The pattern accepts either line ending before the two-tab Implements line.
        Assert.Matches(@"Public Class ClientData\r?\n\t\tImplements IDisposable", vbData);
        Assert.Contains("IIf(client.Email is Nothing, CObj(DBNull.Value), CObj(client.Email))", vbData);
        // The VB data class implements only IDisposable, has no generated interface, and does not
        // look up ConnectionStrings.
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
            // With the 2.0 framework, Enterprise Library, transactions on and exception logging
            // off, these options are what the data-layer assertions below check for.
            Ui.Get<ComboBox>(form, "cmbDotNetVersion").SelectedItem = "2.0";
            Ui.Get<CheckBox>(form, "cbUseEntLib").Checked = true;
            Ui.Get<CheckBox>(form, "cbUseTransactions").Checked = true;
            Ui.Get<CheckBox>(form, "cbLogException").Checked = false;
            Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
            // Only the one selected table's entity, data and manager files are listed as
            // generated.
            Assert.Equal(new object[] { "CustomerOrder.cs", "CustomerOrderData.cs", "CustomerOrderManager.cs" }, Ui.Get<ListBox>(form, "lbxGeneratedFiles").Items.Cast<object>());
        }
        // The 2.0 target must not import System.Linq.
        Assert.DoesNotContain("System.Linq", Read("DataAccessLayer", "CustomerOrder.cs"));
        var data = Read("DataAccessLayer", "CustomerOrderData.cs");
        // Enterprise Library access goes through DatabaseFactory, and the transaction option adds
        // BeginTransaction.
        Assert.Contains("DatabaseFactory.CreateDatabase()", data);
        Assert.Contains("BeginTransaction()", data);
        Assert.Contains("<loggingConfiguration", Read("DataAccessLayer", "App.config"));
        // Under these options neither a Helper.cs nor a Logger.cs is written into the data-layer
        // folder.
        Assert.False(File.Exists(Path.Combine(output, "DataAccessLayer") + "\\Helper.cs"));
        Assert.False(File.Exists(Path.Combine(output, "DataAccessLayer") + "\\Logger.cs"));
    }

    [Fact]
    public void CustomMethodsFromTheCustomTabAreGenerated()
    {
        Dictionary<string, List<CustomField>> methods;
        // The output folder is made to exist before any step writes into it, including the project
        // file saved below.
        Directory.CreateDirectory(output);
        using (var form = OpenWith("SQLSERVER"))
        {
            // The custom tab has its own table list, filled by btRefreshTable_Click rather than by
            // btRefresh_Click.
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefreshTable_Click")));
            var tables = Ui.Get<ListBox>(form, "lbxTables");
            Assert.Equal(new object[] { "Customer", "CustomerOrder" }, tables.Items.Cast<object>());
            // Selecting a table loads its columns. Answering catches any error box that loading
            // raises, and Empty asserts there was none.
            Assert.Empty(Ui.Answering(() => tables.SelectedItem = "CustomerOrder"));
            var columns = Ui.Get<CheckedListBox>(form, "cbxColumns");
            // The columns come back lower-cased and sorted, which is why generated names such as
            // GetBycustomerid use lower-case column names.
            Assert.Equal(new object[] { "customerid", "orderid", "quantity", "shippedon", "total" }, columns.Items.Cast<object>());
            Ui.Get<RadioButton>(form, "rbGetBy").Checked = true;
            columns.SetItemChecked(0, true);
            columns.SelectedIndex = 0;
            // The suggested name is table plus GetBy plus the selected column: CustomerOrder +
            // GetBy + customerid.
            Assert.Equal("CustomerOrderGetBycustomerid", Ui.Get<TextBox>(form, "txtGetByName").Text);
            Ui.Click(form, "btAdd_Click");
            Assert.Empty(Ui.Answering(() => tables.SelectedItem = "Customer"));
            Ui.Get<RadioButton>(form, "rbUpdateBy").Checked = true;
            // Email is ticked and unticked again before the method is added, so only notes filters.
            foreach (var pick in new[] { "email", "notes", "email" })
            {
                // This flips the check state of the picked column, so email ends unchecked after
                // its second pass and notes ends checked.
                columns.SetItemChecked(columns.Items.IndexOf(pick), !columns.GetItemChecked(columns.Items.IndexOf(pick)));
                columns.SelectedIndex = columns.Items.IndexOf(pick);
            }
            // With the UpdateBy option the name uses ModifyBy, and it follows the only column
            // still checked.
            Assert.Equal("CustomerModifyBynotes", Ui.Get<TextBox>(form, "txtGetByName").Text);
            Ui.Click(form, "btAdd_Click");
            // The method added second, CustomerModifyBynotes, is listed first.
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
            // A new dictionary is taken so that the removal below, which deletes a key from the
            // form's dictionary, leaves that key in this snapshot. The field lists inside are
            // shared references, not copies.
            methods = new Dictionary<string, List<CustomField>>(Ui.Get<Dictionary<string, List<CustomField>>>(form, "customMethods"));
            // Saving raises only the file dialog, which FileName answers with custom.xml.
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnSaveProject_Click"), Ui.FileName(Path.Combine(output, "custom.xml"))));
            var picked = Ui.Get<ListBox>(form, "lbxCustomMethod");
            // Index 1 is CustomerOrderGetBycustomerid. The project file was saved before this
            // removal, so reopening it brings the method back.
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
            // Each field is compared by its name, database type, length and procedure name joined
            // into one string, in order.
            Assert.Equal(methods["CustomerOrderGetBycustomerid"].Select(f => f.Name + f.DBDataType + f.length + f.SpName), opened.Select(f => f.Name + f.DBDataType + f.length + f.SpName));
        }
        var script = Read("StoredProc", "GeneratedSP.sql");
        Assert.Contains("CREATE PROCEDURE dbo.CustomerOrderGetBycustomerid(@customerid int)", script);
        Assert.Contains("WHERE [customerid] = @customerid", script);
        // The update procedure's parameter list begins with photo and notes.
        Assert.Contains("CREATE PROCEDURE dbo.CustomerModifyBynotes(@photo varbinary(MAX),@notes nvarchar(MAX),", script);
        // The notes filter must be the last line before END, so no other WHERE term follows it.
        Assert.Matches(@"WHERE \[notes\] = @notes\r?\nEND", script);
        Assert.Contains("CustomerOrderGetBycustomerid", Read("DataAccessLayer", "CustomerOrderData.cs"));
        // The VB function takes a nullable Integer and returns a List of CustomerOrder.
        Assert.Matches(@"Function CustomerOrderGetBycustomerid\(ByVal customerid as Integer\?\) As List\(Of CustomerOrder\)\r?\n", Read("DataAccessLayer", "CustomerOrderData.vb"));
    }

    [Fact]
    public void KeyAndNullableColumnsKeepTheirTypes()
    {
        // Any Holiday table left from an earlier run is dropped first. It is then created with a
        // timestamp key, a real column and a uuid column.
        Procedures("DROP TABLE IF EXISTS dbo.\"Holiday\"", "CREATE TABLE dbo.\"Holiday\" (\"Day\" timestamp PRIMARY KEY, \"Rate\" real, \"Code\" uuid)");
        using (var form = OpenWith("SQLSERVER"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("Holiday"), true);
            Ui.Click(form, "btSelectInto_Click");
            // A second click while the first generation runs is ignored.
            Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form, clicks: 2));
        }
        // The table is dropped before the file assertions, so a failing assertion below still
        // leaves the catalog as it was.
        Procedures("DROP TABLE dbo.\"Holiday\"");
        var manager = Read("BusinessLayer", "HolidayManager.cs");
        // The timestamp key maps to a nullable DateTime parameter named after the lower-cased
        // column.
        Assert.Contains("public Holiday GetHoliday(DateTime? day)", manager);
        Assert.Contains("public bool DeleteHoliday(DateTime? day)", manager);
        var data = Read("DataAccessLayer", "HolidayData.cs");
        // A real column is read with GetFloat into a nullable float, and a uuid column with
        // GetGuid into a nullable Guid.
        Assert.Contains("holiday.Rate = !reader.IsDBNull(ordinal)? reader.GetFloat(ordinal):new Nullable<float>();", data);
        Assert.Contains("holiday.Code = !reader.IsDBNull(ordinal)? reader.GetGuid(ordinal):new Nullable<Guid>();", data);
    }

    [Fact]
    public void AnIdentityKeyIsFoundWhateverItsOtherConstraintsAndSchema()
    {
        // The key is at once an identity, the primary key and a foreign key to Customer, and the
        // table sits outside dbo in the sales schema.
        Procedures("DROP SCHEMA IF EXISTS sales CASCADE", "CREATE SCHEMA sales", "CREATE TABLE sales.\"CustomerProfile\" " +
            "(\"CustomerId\" int GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY REFERENCES dbo.\"Customer\" (\"CustomerId\"), \"Motto\" varchar(40))");
        using (var form = OpenWith("SQLSERVER"))
        {
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("CustomerProfile"), true);
            Ui.Click(form, "btSelectInto_Click");
            Assert.Equal(new[] { "|All artifacts were successfully generated" }, Generate(form));
        }
        Procedures("DROP SCHEMA sales CASCADE");
        var script = Read("StoredProc", "GeneratedSP.sql");
        // The insert takes Motto first and the identity key last, as an OUTPUT parameter.
        Assert.Contains("CREATE PROCEDURE dbo.CustomerProfileInsert(@Motto varchar(40),@CustomerId int OUTPUT)", script);
        Assert.Contains("WHERE [CustomerId] = @CustomerId", script);
        Assert.Contains("public CustomerProfile GetCustomerProfile(int? customerid)", Read("BusinessLayer", "CustomerProfileManager.cs"));
    }

    [Fact]
    public void ColumnsFromAnUnreachableServerShowOnlyTheError()
    {
        using (var form = OpenWith("SQLSERVER"))
        {
            // The table list loads while the setting still points at the working server.
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefreshTable_Click")));
            // The setting changes only after the tables are listed, so the failure comes from the
            // column load on selection. Port 1 with a three-second timeout makes that load fail
            // quickly.
            Settings.Default.SqlServerConnection = "Data Source=127.0.0.1,1;Initial Catalog=JustDemo;User ID=justgen;Password=justgen;Connect Timeout=3";
            // The column load raises exactly one dialog, the error.
            Assert.Single(Ui.Answering(() => Ui.Get<ListBox>(form, "lbxTables").SelectedItem = "Customer"));
            Assert.Empty(Ui.Get<CheckedListBox>(form, "cbxColumns").Items);
        }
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
        // The WCF option writes an interface for the entity, and App.config names it under the
        // Shop namespace.
        Assert.Contains("interface ICustomer", Read("DataAccessLayer", "ICustomerData.cs"));
        Assert.Contains("Shop.ICustomer", Read("DataAccessLayer", "App.config"));
    }

    [Fact]
    public void UpdateServerRecordsTheProceduresInTheCatalog()
    {
        // Starting with no procedures makes the catalog list below contain only what UpdateServer
        // writes.
        DropAllProcedures();
        var crud = new CRUDOptions { Add = true, Delete = true, GetAll = true, GetById = true, Modify = true };
        var generator = new StoredProcGenerator(Enums.DBVersion.SQLSERVER, new[] { "CustomerOrder" }, new Dictionary<string, List<CustomField>>(), crud, "dbo");
        // Five procedures come from the five CRUD options.
        Assert.Equal(5, generator.Create());
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        Assert.Equal(new[] { "CustomerOrderDeleteByOrderId", "CustomerOrderInsert", "CustomerOrderSelect", "CustomerOrderSelectByOrderId", "CustomerOrderUpdate" }, Procedures());
        // A second UpdateServer raises no dialog and leaves the count at five, so rerunning
        // neither fails nor adds duplicates.
        Assert.Empty(Ui.Answering(() => generator.UpdateServer()));
        Assert.Equal(5, Procedures().Count);
    }

    [Fact]
    public void AFailingScriptAsksForAManualRun()
    {
        // Every procedure is dropped first, so dbo.Missing is certain not to exist.
        DropAllProcedures();
        Directory.CreateDirectory(output);
        string script = Path.Combine(output, "missing.sql");
        // The script is split into three GO batches, and the middle one drops a procedure that
        // does not exist.
        File.WriteAllText(script, "CREATE PROCEDURE dbo.First AS SELECT 1\nGO\nDROP PROCEDURE dbo.Missing\nGO\nCREATE PROCEDURE dbo.After AS SELECT 1\nGO\n");
        // RunSqlServerScript reports the failed batch as a plain Exception carrying this fixed
        // message.
        var e = Assert.Throws<Exception>(() => SqlScriptManager.RunSqlServerScript(script));
        Assert.Equal("Problem running sql script. Please try to run the generated sql script manually", e.Message);
    }

    [Fact]
    public void OpeningAProjectWarnsOfADroppedTable()
    {
        string path = Path.Combine(output, "project.xml");
        Directory.CreateDirectory(output);
        // Discontinued is dropped after saving, and Gadget later loses its Colour column, to
        // produce the two warnings checked on reopening.
        Procedures("DROP TABLE IF EXISTS dbo.\"Discontinued\", dbo.\"Gadget\"", "CREATE TABLE dbo.\"Discontinued\" (\"Id\" int PRIMARY KEY)",
            "CREATE TABLE dbo.\"Gadget\" (\"GadgetId\" int PRIMARY KEY, \"Colour\" varchar(20))");
        using (var form = OpenWith("SQLSERVER"))
        {
            Ui.Click(form, "mnNewProject_Click");
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefreshTable_Click")));
            Assert.Empty(Ui.Answering(() => Ui.Get<ListBox>(form, "lbxTables").SelectedItem = "Gadget"));
            var columns = Ui.Get<CheckedListBox>(form, "cbxColumns");
            columns.SetItemChecked(columns.Items.IndexOf("colour"), true);
            columns.SelectedIndex = columns.Items.IndexOf("colour");
            // This adds the custom method GadgetGetBycolour, which depends on the Colour column.
            Ui.Click(form, "btAdd_Click");
            Assert.Empty(Ui.Answering(() => Ui.Click(form, "btRefresh_Click")));
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            foreach (var table in new[] { "Customer", "Discontinued", "Gadget" })
                list.SetItemChecked(list.Items.IndexOf(table), true);
            Ui.Click(form, "btSelectInto_Click");
            Ui.Get<CheckBox>(form, "cbUpdate").Checked = false;
            // The auto update box stays disabled behind the trial check; the test ticks it as the full version would.
            Ui.Get<CheckBox>(form, "cbAutoUpdate").Checked = true;
            // Saving raises only the file dialog.
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnSaveProject_Click"), Ui.FileName(path)));
        }
        // The saved project records the Update option as False and the auto update option as True.
        Assert.Matches("crudUpdate=\"False\".* autoUpdateSP=\"True\"", File.ReadAllText(path));
        Procedures("DROP TABLE dbo.\"Discontinued\"", "ALTER TABLE dbo.\"Gadget\" DROP COLUMN \"Colour\"");
        using (var form = OpenWith("SQLSERVER"))
        {
            // The first dialog is the open-file dialog; seen[1] is the verification message.
            var seen = Ui.Answering(() => Ui.Click(form, "mnOpenProject_Click"), Ui.FileName(path));
            Assert.Equal(2, seen.Count);
            // The warnings come in the project's table order, which follows the catalog's.
            string heading = "Verification Complete|Changes made to the Database produced the following:\n";
            Assert.StartsWith(heading, seen[1]);
            Assert.Equal(new[] { "Database table Discontinued does not exist or was renamed. REMEDY : Removed object Discontinued from items to generate",
                "Missing or renamed column colour in table Gadget. REMEDY : Removed custom method GadgetGetBycolour" },
                seen[1].Substring(heading.Length).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n));
            Assert.EndsWith(" - project.xml", form.Text);
            // Discontinued is removed from the mapping; Customer and Gadget remain.
            Assert.Equal(new[] { "Customer", "Gadget" }, Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping.Select(r => r.DBTableName).OrderBy(n => n));
            Assert.Empty(Ui.Get<ListBox>(form, "lbxCustomMethod").Items);
            // After the project opens, both the Update and the auto update boxes read unchecked,
            // even though the file saved autoUpdateSP as True.
            Assert.False(Ui.Get<CheckBox>(form, "cbUpdate").Checked);
            Assert.False(Ui.Get<CheckBox>(form, "cbAutoUpdate").Checked);
        }
        Procedures("DROP TABLE dbo.\"Gadget\"");
    }
}
