using System.Drawing;
using System.Windows.Forms;

namespace JustGenerate.Forms
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutBox1 : Form
    {
        public AboutBox1()
        {
            Text = "About " + Application.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 100);
            Controls.Add(new Label { Text = Application.ProductName + " - C#/VB Code Generator for .NET\nVersion " + Application.ProductVersion, Location = new Point(12, 12), Size = new Size(276, 40) });
            Button btOk = new Button { Text = "OK", Location = new Point(213, 65), DialogResult = DialogResult.OK };
            Controls.Add(btOk);
            AcceptButton = btOk;
        }
    }
}
