/*
 * The text boxes are filled from Settings.Default while the layout is built, so they show the
 * values held when the form is created. Save, or Enter, writes both strings back and persists
 * them, then sets the result OK. Cancel writes nothing.
 */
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
        private Label label1;
        private TextBox txtSqlServer;
        private Label label2;
        private TextBox txtDB2;
        private Button btSave;
        private Button btCancel;

        public frmDatasource2()
        {
            this.InitializeComponent();
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.SqlServerConnection = txtSqlServer.Text;
            Properties.Settings.Default.DB2Connection = txtDB2.Text;
            // Without this call the new strings live only in memory and are lost when the program
            // exits.
            Properties.Settings.Default.Save();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtSqlServer = new TextBox();
            this.label2 = new Label();
            this.txtDB2 = new TextBox();
            this.btSave = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 12);
            this.label1.Name = "label1";
            this.label1.Text = "SQL Server connection string:";
            // 
            // txtSqlServer
            // 
            this.txtSqlServer.Location = new Point(10, 30);
            this.txtSqlServer.Name = "txtSqlServer";
            this.txtSqlServer.Size = new Size(500, 20);
            this.txtSqlServer.Text = Properties.Settings.Default.SqlServerConnection;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 60);
            this.label2.Name = "label2";
            this.label2.Text = "DB2 connection string:";
            // 
            // txtDB2
            // 
            this.txtDB2.Location = new Point(10, 78);
            this.txtDB2.Name = "txtDB2";
            this.txtDB2.Size = new Size(500, 20);
            this.txtDB2.Text = Properties.Settings.Default.DB2Connection;
            // 
            // btSave
            // 
            this.btSave.DialogResult = DialogResult.OK;
            this.btSave.Location = new Point(354, 115);
            this.btSave.Name = "btSave";
            this.btSave.Text = "Save";
            this.btSave.Click += new EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(435, 115);
            this.btCancel.Name = "btCancel";
            this.btCancel.Text = "Cancel";
            // 
            // frmDatasource2
            // 
            this.AcceptButton = this.btSave;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(520, 150);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtSqlServer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDB2);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDatasource2";
            this.Text = "Database connection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
