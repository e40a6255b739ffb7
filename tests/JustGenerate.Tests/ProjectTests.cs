/*
 * Round-trips a project through a temporary XML file. One form builds and saves DB2 choices,
 * including a renamed object. A second form starts from different SQL Server choices, checks that
 * a cancelled Open changes nothing, then opens the file and checks that every choice came back.
 * Close and New then reset the form, and the file is deleted at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JustGenerate.Data;
using JustGenerate.Forms;
using Xunit;

public class ProjectTests
{
    [Fact]
    public void NewSaveOpenCloseKeepTheProjectsChoices()
    {
        string path = Path.Combine(Path.GetTempPath(), "project" + Guid.NewGuid().ToString("N") + ".xml");
        using (var form = new frmJustGenerate())
        {
            form.Show();
            Ui.Click(form, "mnNewProject_Click");
            Assert.EndsWith(" - New Project", form.Text);
            Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").SelectedItem = "DB2";
            Ui.Get<ComboBox>(form, "cmbDotNetVersion").SelectedItem = "3.5";
            Ui.Get<TextBox>(form, "txtNamespace").Text = "Shop";
            Ui.Get<CheckBox>(form, "cbGetAll").Checked = false;
            Ui.Click(form, "btRefresh_Click");
            Ui.Click(form, "btRefresh_Click");
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            list.SetItemChecked(list.Items.IndexOf("EMPLOYEE"), true);
            Ui.Click(form, "btSelectInto_Click");
            // Renaming the single visible row makes the file carry an object name that differs
            // from the table name.
            Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping.Single(r => r.Visible).ObjectName = "Staff";
            // The dialog answer returns the temporary path. The single entry seen is the save
            // dialog itself, so no other message appeared.
            var seen = Ui.Answering(() => Ui.Click(form, "mnSaveProject_Click"), Ui.FileName(path));
            Assert.Single(seen);
            Assert.EndsWith(" - " + Path.GetFileName(path), form.Text);
        }
        using (var form = new frmJustGenerate())
        {
            form.Show();
            Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").SelectedItem = "SQLSERVER";
            Ui.Click(form, "btRefresh_Click");
            var list = Ui.Get<CheckedListBox>(form, "lbxTable");
            // Customer moves to the grid and CustomerOrder stays listed, which gives a state
            // different from the saved one.
            list.SetItemChecked(list.Items.IndexOf("Customer"), true);
            Ui.Click(form, "btSelectInto_Click");
            var rows = Ui.Get<GenerationItemData>(form, "_generationItemDataSet").TableObjectMapping;
            string title = form.Text;
            // A cancelled Open shows nothing but its own dialog and leaves the form as it was.
            Assert.Single(Ui.Answering(() => Ui.Click(form, "mnOpenProject_Click"), dialog => DialogResult.Cancel));
            Assert.Equal(title, form.Text);
            Assert.Equal(2, rows.Count());
            Assert.Equal(new object[] { "CustomerOrder" }, list.Items.Cast<object>());

            var seen = Ui.Answering(() => Ui.Click(form, "mnOpenProject_Click"), Ui.FileName(path));
            Assert.Single(seen);
            Assert.EndsWith(" - " + Path.GetFileName(path), form.Text);
            Assert.Equal("Shop", Ui.Get<TextBox>(form, "txtNamespace").Text);
            Assert.Equal("DB2", Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").Text);
            Assert.Equal("3.5", Ui.Get<ComboBox>(form, "cmbDotNetVersion").Text);
            Assert.False(Ui.Get<CheckBox>(form, "cbGetAll").Checked);
            // Opening replaces the SQL Server rows with the one saved EMPLOYEE row, under its
            // saved object name.
            Assert.Equal(new[] { "EMPLOYEE:Staff" }, rows.Select(r => r.DBTableName + ":" + r.ObjectName));
            Assert.Single(Ui.Get<DataGridView>(form, "dgObjectsToGen").Rows);
            Assert.Empty(list.Items);

            Ui.Click(form, "mnCloseProject_Click");
            // Closing restores the base title and empties the mapping rows.
            Assert.Equal("JustGenerate - C#/VB Code Generator for .NET ", form.Text);
            Assert.Empty(rows);
            Ui.Click(form, "mnNewProject_Click");
            // New after Close sets the database version back to SQLSERVER.
            Assert.Equal("SQLSERVER", Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").Text);
        }
        File.Delete(path);
    }
}
