using System;
using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// Edits the SQL Server and DB2 connection strings and saves them to the user settings.
    /// </summary>
    public class frmDatasource2 : Form
    {
        private TextBox txtSqlServer;
        private TextBox txtDB2;

        public frmDatasource2()
        {
            Text = "Database connection";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(520, 150);
            Controls.Add(new Label { Text = "SQL Server connection string:", Location = new Point(10, 12), AutoSize = true });
            txtSqlServer = new TextBox { Name = "txtSqlServer", Location = new Point(10, 30), Size = new Size(500, 20), Text = Properties.Settings.Default.SqlServerConnection };
            Controls.Add(txtSqlServer);
            Controls.Add(new Label { Text = "DB2 connection string:", Location = new Point(10, 60), AutoSize = true });
            txtDB2 = new TextBox { Name = "txtDB2", Location = new Point(10, 78), Size = new Size(500, 20), Text = Properties.Settings.Default.DB2Connection };
            Controls.Add(txtDB2);
            Button btSave = new Button { Name = "btSave", Text = "Save", Location = new Point(354, 115), DialogResult = DialogResult.OK };
            btSave.Click += new EventHandler(btSave_Click);
            Button btCancel = new Button { Text = "Cancel", Location = new Point(435, 115), DialogResult = DialogResult.Cancel };
            Controls.Add(btSave);
            Controls.Add(btCancel);
            AcceptButton = btSave;
            CancelButton = btCancel;
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.SqlServerConnection = txtSqlServer.Text;
            Properties.Settings.Default.DB2Connection = txtDB2.Text;
            Properties.Settings.Default.Save();
        }
    }
}
