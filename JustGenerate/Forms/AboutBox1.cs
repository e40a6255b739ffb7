/*
 * Fixed-size dialog that reads the product name and version through Application when it is laid
 * out; OK, or Enter, sets the result OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutBox1 : Form
    {
        private Label label1;
        private Button btOk;

        public AboutBox1()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.btOk = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = Application.ProductName + " - C#/VB Code Generator for .NET\nVersion " + Application.ProductVersion;
            // 
            // btOk
            // 
            this.btOk.DialogResult = DialogResult.OK;
            this.btOk.Location = new Point(353, 65);
            this.btOk.Name = "btOk";
            this.btOk.Text = "OK";
            // 
            // AboutBox1
            // 
            this.AcceptButton = this.btOk;
            this.ClientSize = new Size(440, 100);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox1";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About " + Application.ProductName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
