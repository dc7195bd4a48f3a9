using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Job 6: the contact actions of an entry.
[Collection("app")]
public class ContactTests
{
    /// <summary>
    /// The second test deletes this file before the mail action and then waits until it holds one
    /// line, then two, so each action has to add exactly one line.
    /// </summary>
    const string TmailLog = "/tmp/tmail.log";

    [Fact]
    public void ContactCopiesTheEntryAndCallsOnlyAfterYes()
    {
        using (var form = App.Start()) {
            App.Open(form, "muster", "Muster, Hans");
            App.Click(form, "Kontakt anrufen, kontaktieren...");
            // Answer clicks OK on the confirmation and returns its caption, message and buttons
            // joined by newlines, so Contains finds the message among them.
            Assert.Contains("Der Eintrag wurde in die Zwischenablage kopiert.", App.Answer("OK", () => App.Click(form, "Eintrag in die Zwischenablage kopieren")));
            string copied = Clipboard.GetText();
            Assert.StartsWith("Muster, Hans (-Meier)\r\nBahnhofstrasse 12\r\n8001 Zürich ZH\r\n", copied);
            Assert.EndsWith("\r\nCopyright: Stand-in data\r\n", copied);

            TextWriter stdout = Console.Out;
            StringWriter dialled = new StringWriter();
            Console.SetOut(dialled);
            try {
                // Answering No has to leave the capture empty, so nothing may be dialled before
                // the Yes.
                App.Answer("No", () => App.Click(form, "Anrufen: 079 / 123 45 67"));
                Assert.Equal("", dialled.ToString());
                // The question shows the number in international form: 044 / 123 45 67 becomes
                // +41441234567, with the leading 0 dropped, 41 put in front and the spaces and
                // slash removed.
                Assert.Contains("+41441234567", App.Answer("Yes", () => App.Click(form, "Anrufen: 044 / 123 45 67")));
            } finally {
                Console.SetOut(stdout);
            }
            // Trim drops the newline of WriteLine, and Equal then proves that exactly one number
            // was dialled.
            Assert.Equal("Phone.Talk: dialling +41441234567", dialled.ToString().Trim());
            form.Close();
        }
    }

    [Fact]
    public void ContactOffersWhatTheEntryHasAndHandsItOn()
    {
        using (var form = App.Start()) {
            App.Open(form, "muster", "Muster, Anna");
            App.Click(form, "Kontakt anrufen, kontaktieren...");
            // Anna's entry offers only the copy, a call to her one number and the browser item.
            // Hans's contact level, opened next, also has e-mail, SMS and website items, so the
            // list follows what the entry holds.
            Assert.Equal(new[] { "Kontakt:", "Eintrag in die Zwischenablage kopieren", "Anrufen: 041 / 222 33 44", "Eintrag im Webbrowser öffnen", "Zurück", "Zurück zu den Details" }, App.Texts(form));

            App.Click(form, "Zurück zu den Details");
            App.Click(form, "Zurück zum Suchergebnis");
            App.Click(form, "Muster, Hans");
            App.Click(form, "Kontakt anrufen, kontaktieren...");
            File.Delete(TmailLog);
            Environment.SetEnvironmentVariable("POCKETOUTLOOK_ACCOUNTS", Path.Combine(Service.Stubs, "accounts.txt"));
            // The account chooser is answered with Outlook-E-Mail; what it showed must hold Privat
            // and must not hold ActiveSync.
            string menu = App.Answer("Outlook-E-Mail", () => App.Click(form, "E-Mail schreiben"));
            Assert.Contains("Bitte den Mailaccount wählen:", menu);
            Assert.Contains("Privat", menu);
            Assert.DoesNotContain("ActiveSync", menu);
            // WaitFor polls up to 200 times at 50 ms, about ten seconds, and then asserts.
            App.WaitFor(() => File.Exists(TmailLog) && File.ReadAllLines(TmailLog).Length == 1);
            App.Click(form, "SMS schreiben: 079 / 123 45 67");
            App.WaitFor(() => File.ReadAllLines(TmailLog).Length == 2);
            // Every argument is quoted and the body is empty; the SMS number gets the same form as
            // the call, 079 / 123 45 67 becoming +41791234567.
            Assert.Equal(new[] {
                "tmail.exe \"-service\" \"Outlook-E-Mail\" \"-to\" \"hans.muster@example.ch\" \"-body\" \"\"",
                "tmail.exe \"-service\" \"SMS\" \"-to\" \"+41791234567\" \"-body\" \"\"" }, File.ReadAllLines(TmailLog));

            // An http address reaches Process.Start, which can't open it under Mono on Linux.
            var handedOn = Assert.Throws<TargetInvocationException>(() => App.Click(form, "Webseite besuchen"));
            // App.Click calls OnClick by reflection, which wraps the thrown exception, so the
            // Win32Exception is the inner one.
            Assert.IsType<Win32Exception>(handedOn.InnerException);

            App.Bar(form, "Neue Suche");
            App.Open(form, "beispiel", "Beispiel AG");
            App.Click(form, "Kontakt anrufen, kontaktieren...");
            // Beispiel AG's web address is ftp, and this click passes only if no exception escapes
            // it.
            App.Click(form, "Webseite besuchen");
            form.Close();
        }
    }
}
