/*
 * Fixed-size dialog holding a single Close button, also bound to Escape, that sets the result
 * Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// The WCF host dialog of the Utilities menu.
    /// </summary>
    public class frmServiceHost : Form
    {
        private Button btClose;

        public frmServiceHost()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.btClose = new Button();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new Point(213, 65);
            this.btClose.Name = "btClose";
            this.btClose.Text = "Close";
            // 
            // frmServiceHost
            // 
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(300, 100);
            this.Controls.Add(this.btClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmServiceHost";
            this.Text = "WCF Host";
            this.ResumeLayout(false);
        }
    }
}
