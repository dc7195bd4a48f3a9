/*
 * Tests the first view after a start: the window title, the search mask and the version item. It
 * also tests a start without lang/language.ini, which asks for a language and copies the chosen
 * file into place.
 */
using System.IO;
using System.Linq;
using Xunit;

// Jobs 1 and 2: the search mask, and the language chosen on the first start.
[Collection("app")]
public class StartTests
{
    [Fact]
    public void StartShowsTheSearchMask()
    {
        using (var form = App.Start()) {
            Assert.Equal("Norronex", form.Text);
            // The last item has a single space as its primary text, then version and link.
            Assert.Equal(new[] { "Telefonbuch Suche:", "Wer/Was:", "Wo:", "Suchen", " \nNorronex App - Version 1.1\nby: http://www.tallavia.net" }, App.Texts(form));
            form.Close();
        }
    }

    [Fact]
    public void FirstStartCopiesTheChosenLanguage()
    {
        Norronex_App.FormMain form = null;
        // The chooser opens while FormMain is built inside App.Start(null), and Answer clicks
        // Français.
        string dialog = App.Answer("Français", () => form = App.Start(null));
        Assert.Contains("Deutsch\nFrançais\nenglish", dialog);
        // language.ini must now be an exact copy of the French file, and the mask then shows
        // French texts.
        Assert.Equal(File.ReadAllText(Path.Combine(App.Folder, "lang", "language.francais.ini")), File.ReadAllText(App.LanguageFile));
        Assert.Equal(new[] { "Recherche annuaire:", "Qui/Quoi:", "Où:", "Rechercher" }, App.Texts(form).Take(4));
        form.Close();
    }
}
