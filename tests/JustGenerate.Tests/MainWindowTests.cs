/*
 * Checks the main window as it first appears: its menus, toolbar size, tabs and database versions,
 * with SQLSERVER chosen by default. It also checks that three menus each open their dialog, and
 * that three controls start out disabled.
 */
using System.Linq;
using System.Windows.Forms;
using JustGenerate.Forms;
using Xunit;

public class MainWindowTests
{
    [Fact]
    public void StartShowsMenusToolbarTabsAndDatabaseVersions()
    {
        using (var form = new frmJustGenerate())
        {
            form.Show();
            Ui.Pump(200);
            var menu = Ui.Get<MenuStrip>(form, "menuStrip1");
            Assert.Equal(new[] { "File", "Edit", "Utilities", "Help", "BUY NOW!" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal(10, Ui.Get<ToolStrip>(form, "toolStrip1").Items.Count);
            Assert.Equal(new[] { "Standard", " Custom Methods" }, Ui.Get<TabControl>(form, "tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
            var versions = Ui.Get<ToolStripComboBox>(form, "cmbDBVersion");
            Assert.Equal(new object[] { "SQLSERVER", "DB2" }, versions.Items.Cast<object>());
            Assert.Equal("SQLSERVER", versions.Text);
        }
    }

    [Fact]
    public void DialogsOpenFromTheirMenus()
    {
        using (var form = new frmJustGenerate())
        {
            form.Show();
            string buy = null;
            var seen = Ui.Answering(() =>
            {
                Ui.Click(form, "mnAbout_Click");
                Ui.Click(form, "mnWCF_Click");
                Ui.Click(form, "bUYNOWToolStripMenuItem_Click");
            }, d => { buy = d.Controls.ContainsKey("label1") && d.Text == "BUY NOW!" ? d.Controls["label1"].Text : buy; return DialogResult.Cancel; });
            // Three clicks, three dialogs, seen in click order.
            Assert.Equal(3, seen.Count);
            Assert.StartsWith("About JustGenerate", seen[0]);
            Assert.StartsWith("WCF Host", seen[1]);
            Assert.StartsWith("BUY NOW!", seen[2]);
            Assert.Contains("unpaid", buy);
            Assert.False(Ui.Get<CheckBox>(form, "cbWCFServices").Enabled);
            Assert.False(Ui.Get<CheckBox>(form, "cbCustom").Enabled);
            Assert.False(Ui.Get<ToolStripMenuItem>(form, "mnOutputPath").Enabled);
        }
    }
}
