/*
 * Fixed-size dialog that changes no state and reads no settings; its one button, also bound to
 * Escape, sets the result Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// BUY NOW! dialog. Nothing is sold here: it answers that the copy is unpaid and unlocks
    /// nothing, so the trial stays in force.
    /// </summary>
    public class BuyForm : Form
    {
        private Label label1;
        private Button btClose;

        public BuyForm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.btClose = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(296, 40);
            this.label1.Text = "Purchasing is not available. This copy is unpaid and stays a trial version.";
            // 
            // btClose
            // 
            this.btClose.DialogResult = DialogResult.Cancel;
            this.btClose.Location = new Point(233, 65);
            this.btClose.Name = "btClose";
            this.btClose.Text = "Close";
            // 
            // BuyForm
            // 
            this.CancelButton = this.btClose;
            this.ClientSize = new Size(320, 100);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BuyForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "BUY NOW!";
            this.ResumeLayout(false);
        }
    }
}
