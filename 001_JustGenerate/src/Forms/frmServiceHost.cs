using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// The WCF host dialog of the Utilities menu.
    /// </summary>
    public class frmServiceHost : Form
    {
        public frmServiceHost()
        {
            Text = "WCF Host";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 100);
            Button btClose = new Button { Text = "Close", Location = new Point(213, 65), DialogResult = DialogResult.Cancel };
            Controls.Add(btClose);
            CancelButton = btClose;
        }
    }
}
