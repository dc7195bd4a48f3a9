using System.Linq;
using Xunit;

// Job 3: the search through the mask and the directory stand-in.
[Collection("app")]
public class SearchTests
{
    /// <summary>
    /// Lets the second test point the proxy at nothing and restore it.
    /// </summary>
    readonly Service service;

    public SearchTests(Service service)
    {
        this.service = service;
    }

    [Fact]
    public void SearchListsCountAndEntries()
    {
        using (var form = App.Start()) {
            App.Search(form, "muster", "");
            // App.Text joins each item's primary and secondary text with a newline: the name, then
            // the address.
            Assert.Equal(new[] {
                "Telefonbuch Resultat: 2 Treffer",
                "Muster, Hans\nBahnhofstrasse 12\n8001 Zürich ZH",
                "Muster, Anna\nSeeweg 3\n6003 Luzern LU" }, App.Texts(form));
            form.Close();
        }
    }

    [Fact]
    public void EmptyFieldsAndUnreachableServiceAreReported()
    {
        using (var form = App.Start()) {
            // With both fields empty the note appears, and the mask stays shown.
            Assert.Contains("Hinweis\nBitte eine Suchanfrage eingeben.", App.Answer("OK", () => App.Search(form, "", "")));
            Assert.Equal("Telefonbuch Suche:", App.Texts(form).First());

            service.Down();
            try {
                Assert.Contains("Fehler\nEs konnte keine Verbindung mit dem Internet hergestellt werden.", App.Answer("OK", () => App.Search(form, "muster", "")));
            } finally {
                service.Up();
            }
            // After the error, the result level holds only its header and no entries.
            Assert.Equal(new[] { "Telefonbuch Resultat: Fehler!" }, App.Texts(form));
            form.Close();
        }
    }
}
