using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Norronex_App;
using StedySoft.SenseSDK;
using Xunit;

// Drives Norronex App as a user does: FormMain as Program opens it, clicks on what the list shows, answers to dialogs,
// with the directory and map stand-in (stubs/server.py) behind the proxy.
public static class App
{
    public static readonly string Folder = Path.GetDirectoryName(typeof(FormMain).Assembly.Location);
    public static readonly string LanguageFile = Path.Combine(Folder, "lang", "language.ini");

    // With language null, lang/language.ini is missing, as on the first start.
    public static FormMain Start(string language = "deutsch")
    {
        if (language == null)
            File.Delete(LanguageFile);
        else
            File.Copy(Path.Combine(Folder, "lang", "language." + language + ".ini"), LanguageFile, true);
        FormMain form = new FormMain();
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static SenseListControl List(Form form)
    {
        return form.Controls.OfType<SenseListControl>().Single();
    }

    // The items that the list shows, top-down.
    public static List<Control> Shown(Form form)
    {
        return List(form).Controls.OfType<SenseListItem>().OrderBy(c => c.Top).Cast<Control>().ToList();
    }

    public static string Text(Control item)
    {
        SensePanelItem panel = item as SensePanelItem;
        SensePanelTextboxItem box = item as SensePanelTextboxItem;
        return panel != null ? panel.PrimaryText + "\n" + panel.SecondaryText : box != null ? box.LabelText : item.Text;
    }

    public static string[] Texts(Form form)
    {
        return Shown(form).Select(Text).ToArray();
    }

    public static Control Item(Form form, string text)
    {
        return Shown(form).First(c => Text(c).Contains(text));
    }

    public static void Click(Control control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        Application.DoEvents();
    }

    public static void Click(Form form, string text)
    {
        Click(Item(form, text));
    }

    // A button of the bottom bar.
    public static void Bar(Form form, string text)
    {
        form.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<SenseButtonControl>()).First(b => b.Text == text).PerformClick();
        Application.DoEvents();
    }

    public static void Search(Form form, string werWas, string wo)
    {
        List<Control> shown = Shown(form);
        shown[1].Text = werWas;
        shown[2].Text = wo;
        Click(form, "Suchen");
    }

    // Searches and opens the entry's details.
    public static void Open(Form form, string werWas, string entry)
    {
        Search(form, werWas, "");
        Click(form, entry);
    }

    // Runs act; the first modal dialog that it opens is answered with a click on what shows the text answer.
    // Returns the dialog's caption, message and choices.
    public static string Answer(string answer, Action act)
    {
        string seen = null;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
            if (dialog == null)
                return;
            timer.Stop();
            FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            seen = string.Join("\n", new[] { dialog.Text, message != null ? (string)message.GetValue(dialog) : "" }.Concat(Descendants(dialog).Select(c => c.Text)));
            Click(Descendants(dialog).First(c => c.Text.Replace("&", "") == answer));
        };
        timer.Start();
        act();
        timer.Dispose();
        return seen;
    }

    static IEnumerable<Control> Descendants(Control control)
    {
        return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }

    public static void WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 200 && !done(); i++) {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.True(done());
    }
}

// The directory and map stand-in on a free port of 127.0.0.1, as the program's proxy.
public class Service : IDisposable
{
    public static readonly string Stubs = Path.GetFullPath(Path.Combine(App.Folder, "../../../../stubs"));
    readonly Process server;
    readonly WebProxy proxy;

    public Service()
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        server = Process.Start(new ProcessStartInfo("python3", Path.Combine(Stubs, "server.py") + " " + port) { UseShellExecute = false });
        proxy = new WebProxy("127.0.0.1", port);
        App.WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
        Up();
    }

    public void Up()
    {
        WebRequest.DefaultWebProxy = proxy;
    }

    // The service can't be reached: nothing listens where the proxy points.
    public void Down()
    {
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", 9);
    }

    public void Dispose()
    {
        server.Kill();
    }
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<Service>
{
}
