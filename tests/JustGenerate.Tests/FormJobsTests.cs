/*
 * Drives the main window without a database. Open shows a form, fills its table list and builds
 * the form's TableObjectMapping rows for the same names; the tests then click handlers by name and
 * read controls and that table. The settings tests use three starts: the first changes values, the
 * second reads what a fresh start shows, and the third puts the defaults back. The tests that
 * change a stored setting restore it before they end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JustGenerate.Classes;
using JustGenerate.Data;
using JustGenerate.Forms;
using JustGenerate.Properties;
using Xunit;

/// <summary>Jobs of the main window that need no database: the table lists, the trial's limits,
/// the custom method list, the settings kept on closing, the dialogs and the error log.</summary>
public class FormJobsTests
{
    /// <summary>
    /// The names go both into the checked list and into the mapping rows, so the list and the grid
    /// start out in step.
    /// </summary>
    static frmJustGenerate Open(params string[] tables)
    {
        var form = new frmJustGenerate();
        form.Show();
        Ui.Get<CheckedListBox>(form, "lbxTable").Items.AddRange(tables);
        Ui.Call(form, "LoadTableObjectMapping", (object)tables);
        return form;
    }

    static GenerationItemData.TableObjectMappingDataTable Rows(frmJustGenerate form)
    {
        // Reaches the form's private dataset. Its rows carry the Visible and Selected flags the
        // tests check.
        return Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping;
    }

    [Fact]
    public void TablesMoveToTheGridAndBack()
    {
        using (var form = Open("orders", "customer", "product"))
        {
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("orders"), true);
            list.SetItemChecked(list.Items.IndexOf("product"), true);
            Ui.Click(form, "btSelectInto_Click");
            // Moved tables leave the list, so customer is the only one left.
            Assert.Equal(new object[] { "customer" }, list.Items.Cast<object>());
            var grid = Ui.Get<DataGridView>(form, "dgObjectsToGen");
            Assert.Equal(2, grid.Rows.Count);
            // Both moved rows become visible and selected, in their list order.
            Assert.Equal(new[] { "orders", "product" }, Rows(form).Where(r => r.Visible && r.Selected).Select(r => r.DBTableName));

            // Unchecking select-all clears Selected on every row, not just the visible ones.
            Ui.Get<CheckBox>(form, "cbSelectAllGeneration").Checked = false;
            Assert.DoesNotContain(Rows(form), r => r.Selected);

            Ui.Click(form, "btSelectFrom_Click");
            // Moving the tables back restores all three in alphabetical order, not in the order
            // they were added, and empties the grid.
            Assert.Equal(new object[] { "customer", "orders", "product" }, list.Items.Cast<object>());
            Assert.Equal(0, grid.Rows.Count);
        }
    }

    [Fact]
    public void GenerateKeepsTheTrialLimit()
    {
        using (var form = Open("orders", "customer"))
        {
            // With no row selected, the first click only reports that nothing is selected.
            Assert.Equal(new[] { "|No items selected" }, Ui.Answering(() => Ui.Click(form, "btGenerate_Click")));
            // Marks both rows directly. Two tables then exceed the one-table limit the second
            // click reports.
            foreach (var row in Rows(form))
            {
                row.Visible = true;
                row.Selected = true;
            }
            Assert.Equal(new[] { "|Trial Version allows generation for no more than 1 table at one instant" }, Ui.Answering(() => Ui.Click(form, "btGenerate_Click")));
        }
    }

    [Fact]
    public void RemoveWithoutAPickedMethodAsksForOne()
    {
        // Opened with no tables, so no method can be picked.
        using (var form = Open())
        {
            Assert.Equal(new[] { "No Selection Made|Please select a method" }, Ui.Answering(() => Ui.Click(form, "btRemove_Click")));
        }
    }

    [Fact]
    public void ClosingSavesTheDatabaseVersionAndSchemaForTheNextStart()
    {
        // The first start picks DB2 and a schema and closes. The second start's reading proves
        // both were kept, while the SQL Server connection shows it was not touched. The third
        // start puts SQLSERVER and an empty schema back for the other tests.
        Ui.Start(PickDB2AndSchema);
        Assert.Equal("DB2|SHOPSCHEMA|" + Settings.Default.SqlServerConnection, Ui.Start(ShownSettings));
        Ui.Start(PickSqlServerAndNoSchema);
    }

    static string PickDB2AndSchema(Form form)
    {
        Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").SelectedItem = "DB2";
        Ui.Get<TextBox>(form, "txtSchema").Text = "SHOPSCHEMA";
        return null;
    }

    static string PickSqlServerAndNoSchema(Form form)
    {
        Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").SelectedItem = "SQLSERVER";
        Ui.Get<TextBox>(form, "txtSchema").Text = "";
        return null;
    }

    static string ShownSettings(Form form)
    {
        return Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").Text + "|" + Ui.Get<TextBox>(form, "txtSchema").Text + "|" + Settings.Default.SqlServerConnection;
    }

    [Fact]
    public void OutputPathIsTheFolderPicked()
    {
        // Keeps the user's path and points the setting at a new, existing temporary folder before
        // the dialog opens.
        var path = Settings.Default.GenerationWritePath;
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        Settings.Default.GenerationWritePath = folder.FullName;
        using (var form = Open())
        {
            Ui.Answering(() => Ui.Click(form, "mnOutputPath_Click"), dialog =>
            {
                var tree = dialog.Controls.OfType<TreeView>().Single();
                tree.SelectedNode = tree.Nodes[0]; // the Desktop
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                return DialogResult.OK;
            });
        }
        // Reload discards values that were never saved, so the assert proves the picked folder was
        // saved, not just set in memory.
        Settings.Default.Reload();
        Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Settings.Default.GenerationWritePath);
        // Saves the earlier path back so later runs start from it.
        Settings.Default.GenerationWritePath = path;
        Settings.Default.Save();
    }

    [Fact]
    public void DatabaseConnectionDialogSavesBothStringsForTheNextStart()
    {
        // The same three-start pattern, this time for both connection strings.
        Ui.Start(SaveOtherConnections);
        Assert.Equal("Data Source=127.0.0.1,1;Initial Catalog=other|Server=127.0.0.1:1;Database=other", Ui.Start(ShownConnections));
        Ui.Start(SaveDefaultConnections);
    }

    static string SaveOtherConnections(Form form)
    {
        return SaveConnections(form, "Data Source=127.0.0.1,1;Initial Catalog=other", "Server=127.0.0.1:1;Database=other");
    }

    static string SaveDefaultConnections(Form form)
    {
        // Restores each string to its declared default value, not to what was there before the
        // test.
        return SaveConnections(form, (string)Settings.Default.Properties["SqlServerConnection"].DefaultValue, (string)Settings.Default.Properties["DB2Connection"].DefaultValue);
    }

    static string SaveConnections(Form form, string sql, string db2)
    {
        // Fills both boxes, presses Save and closes with OK.
        Ui.Answering(() => Ui.Click(form, "mnDatabaseConfig_Click"), dialog =>
        {
            dialog.Controls["txtSqlServer"].Text = sql;
            dialog.Controls["txtDB2"].Text = db2;
            ((Button)dialog.Controls["btSave"]).PerformClick();
            return DialogResult.OK;
        });
        return null;
    }

    static string ShownConnections(Form form)
    {
        string shown = null;
        // Only reads the boxes, then cancels so that nothing is saved.
        Ui.Answering(() => Ui.Click(form, "mnDatabaseConfig_Click"), dialog =>
        {
            shown = dialog.Controls["txtSqlServer"].Text + "|" + dialog.Controls["txtDB2"].Text;
            return DialogResult.Cancel;
        });
        return shown;
    }

    [Fact]
    public void ErrorLogAppendsWhenEnabled()
    {
        var log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "JustGenerate_ErrorLog.txt");
        // A fresh GUID lets the test find its own entry among earlier ones in the same log.
        var marker = Guid.NewGuid().ToString();
        ExceptionLogger.LogException(new ApplicationException(marker));
        Assert.Contains(marker, File.ReadAllText(log));
    }
}
