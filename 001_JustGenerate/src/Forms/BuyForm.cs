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
        public BuyForm()
        {
            Text = "BUY NOW!";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 100);
            Controls.Add(new Label { Name = "lbStatus", Text = "Purchasing is not available. This copy is unpaid and stays a trial version.", Location = new Point(12, 12), Size = new Size(296, 40) });
            Button btClose = new Button { Text = "Close", Location = new Point(233, 65), DialogResult = DialogResult.Cancel };
            Controls.Add(btClose);
            CancelButton = btClose;
        }
    }
}
