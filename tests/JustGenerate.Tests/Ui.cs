using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Drives the program's forms the way a user does: reads and calls their private members, and
/// answers each modal dialog that opens meanwhile, recording what it said.
/// </summary>
static class Ui
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public static T Get<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, Any).GetValue(target);
    }

    public static object Call(object target, string name, params object[] args)
    {
        try
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    public static void Click(object target, string handler)
    {
        Call(target, handler, null, EventArgs.Empty);
    }

    /// <summary>
    /// Runs action on this thread; every dialog it opens is handed to answer (which may fill it
    /// in) and then closed. Returns each dialog's title and message.
    /// </summary>
    public static List<string> Answering(Action action, Func<Form, DialogResult> answer = null)
    {
        var seen = new List<string>();
        var timer = new Timer { Interval = 100 };
        timer.Tick += delegate
        {
            foreach (Form form in new List<Form>(OpenForms()))
            {
                if (!form.Modal || !form.Visible)
                    continue;
                var text = form.GetType().GetField("msgbox_text", Any);
                seen.Add(form.Text + "|" + (text != null ? text.GetValue(form) : ""));
                form.DialogResult = answer != null ? answer(form) : DialogResult.OK;
                form.Close();
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Stop();
            timer.Dispose();
        }
        return seen;
    }

    static IEnumerable<Form> OpenForms()
    {
        foreach (Form form in Application.OpenForms)
            yield return form;
    }

    public static void Pump(int milliseconds)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Starts JustGenerate.exe as a user does, in an application domain of its own with its own
    /// config, hands its window to job (a static method) once it shows, then closes the window
    /// as the user does. Returns what job returned.
    /// </summary>
    public static string Start(Func<Form, string> job)
    {
        var bin = AppDomain.CurrentDomain.BaseDirectory;
        var domain = AppDomain.CreateDomain("JustGenerate.exe", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = System.IO.Path.Combine(bin, "JustGenerate.exe.config") });
        try
        {
            domain.SetData("job", job);
            domain.DoCallBack(RunProgram);
            return (string)domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    static void RunProgram()
    {
        var domain = AppDomain.CurrentDomain;
        EventHandler shown = null;
        shown = delegate
        {
            Application.Idle -= shown;
            var form = Application.OpenForms[0];
            domain.SetData("result", ((Func<Form, string>)domain.GetData("job"))(form));
            form.Close();
        };
        Application.Idle += shown;
        domain.ExecuteAssembly(System.IO.Path.Combine(domain.BaseDirectory, "JustGenerate.exe"));
    }

    /// <summary>Answers a file dialog with the given path and its Save or Open button, and any other dialog with OK.</summary>
    public static Func<Form, DialogResult> FileName(string path)
    {
        return dialog =>
        {
            var name = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null)
                return DialogResult.OK;
            name.Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            return DialogResult.OK;
        };
    }
}
