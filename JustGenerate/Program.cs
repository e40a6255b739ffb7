/*
 * Runs the Windows Forms app with frmJustGenerate as its main form, and passes any exception
 * escaping Application.Run to ExceptionLogger instead of leaving Main.
 */
using System;
using System.Windows.Forms;
using JustGenerate.Classes;
using JustGenerate.Forms;

namespace JustGenerate
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                // This must come before any window is created, since Windows Forms throws if it is
                // called afterwards.
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new frmJustGenerate());
            }
            catch (Exception e)
            {
                ExceptionLogger.LogException(e);
            }
        }
    }
}
