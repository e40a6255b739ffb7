using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using JustGenerate.Forms;
using JustGenerate.Properties;

/// <summary>
/// Gives each test of a database's jobs a fresh temporary output folder, and restores the output
/// and connection settings the test changes.
/// </summary>
public abstract class GenerationJobs : IDisposable
{
    readonly string writePath = Settings.Default.GenerationWritePath;
    readonly string sqlServer = Settings.Default.SqlServerConnection;
    readonly string db2 = Settings.Default.DB2Connection;
    protected readonly string output = Path.Combine(Path.GetTempPath(), "jobs" + Guid.NewGuid().ToString("N"));

    protected GenerationJobs()
    {
        Settings.Default.GenerationWritePath = output;
    }

    public void Dispose()
    {
        Settings.Default.GenerationWritePath = writePath;
        Settings.Default.SqlServerConnection = sqlServer;
        Settings.Default.DB2Connection = db2;
        if (Directory.Exists(output))
            Directory.Delete(output, true);
    }

    protected static frmJustGenerate OpenWith(string dbVersion)
    {
        var form = new frmJustGenerate();
        form.Show();
        Ui.Get<ToolStripComboBox>(form, "cmbDBVersion").SelectedItem = dbVersion;
        return form;
    }

    /// <summary>Clicks Generate NOW! (again while it runs, if clicks says so), waits for the worker, and returns what the dialogs said.</summary>
    protected static List<string> Generate(frmJustGenerate form, int clicks = 1)
    {
        return Ui.Answering(() =>
        {
            for (int i = 0; i < clicks; i++)
                Ui.Click(form, "btGenerate_Click");
            var worker = Ui.Get<BackgroundWorker>(form, "backgroundWorker1");
            while (worker.IsBusy)
                Ui.Pump(100);
            Ui.Pump(300);
        });
    }

    protected string Read(string folder, string file)
    {
        return File.ReadAllText(Path.Combine(output, folder) + "\\" + file);
    }
}
