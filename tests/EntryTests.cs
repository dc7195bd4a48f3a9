using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using StedySoft.SenseSDK;
using Xunit;

// Jobs 4, 5 and 7: an entry's details, its map with the zoom, and the way back.
[Collection("app")]
public class EntryTests
{
    /// <summary>
    /// This is the collection's one shared fixture; Down changes the default proxy for every test,
    /// so each call to Down is undone in a finally block.
    /// </summary>
    readonly Service service;

    public EntryTests(Service service)
    {
        this.service = service;
    }

    [Fact]
    public void DetailsShowEachKindOfEntry()
    {
        using (var form = App.Start()) {
            App.Open(form, "muster", "Muster, Hans");
            Assert.Equal(new[] {
                "Telefonbuch Eintrag:",
                "Muster, Hans (-Meier)\nBahnhofstrasse 12\n8001 Zürich ZH\n\nPostfach 123\n8021 Zürich\n\n" +
                "Tel: 044 / 123 45 67\nMobile: 079 / 123 45 67\nFax: 044 / 123 45 68\nE-Mail: hans.muster@example.ch\n" +
                "Web: http://www.muster.example\n\nBeruf: Schreiner\nRubrik: Schreinerei, Möbel\n\nCopyright: Stand-in data\n",
                "Karte", "In der Karte anzeigen", "Zurück", "Zurück zum Suchergebnis", "Kontakt", "Kontakt anrufen, kontaktieren..." },
                App.Texts(form));

            App.Bar(form, "Neue Suche");
            App.Open(form, "beispiel", "Beispiel AG");
            // Index 1 is the details text after the header; this entry has a second name line and
            // an Organisation line where Hans has Beruf.
            Assert.Equal("Beispiel AG\nKundendienst\nMarktgasse 5\nPostfach\n3011 Bern BE\n\nTel: 0800 123 456 *\n" +
                "Web: ftp://beispiel.example\n\nOrganisation: Versicherung\nRubrik: Versicherungen\n\nCopyright: Stand-in data\n",
                App.Texts(form)[1]);

            App.Bar(form, "Neue Suche");
            App.Open(form, "alpenblick", "Stiftung Alpenblick");
            // This entry's details show no map item at all.
            Assert.DoesNotContain("Karte", App.Texts(form));
            form.Close();
        }
    }

    [Fact]
    public void MapLoadsAndReloadsOnANewZoomStep()
    {
        using (var form = App.Start()) {
            App.Open(form, "muster", "Muster, Hans");
            App.Click(form, "In der Karte anzeigen");
            SenseListControl list = App.List(form);
            // The map is a PictureBox that the app adds to the list itself, and Single requires
            // exactly one of them.
            PictureBox map = list.Controls.OfType<PictureBox>().Single();
            App.WaitFor(() => map.Visible);
            // The loaded image has the box's own size.
            Assert.Equal(map.Size, map.Image.Size);
            // No loading animation may be left in the list once the map shows.
            Assert.DoesNotContain(list.Controls.Cast<Control>(), c => c.GetType().Name == "AnimateCtl");

            Image zoom4 = map.Image;
            // The corner pixel of the first image is kept to compare it with the image of the next
            // zoom step.
            Color zoom4Colour = ((Bitmap)zoom4).GetPixel(0, 0);
            var zoom = (SensePanelTrackbarItem)App.Item(form, "Zoom-Faktor:");
            // 83 stays in the same zoom step as the starting value, so the same Image object must
            // remain and nothing is reloaded.
            zoom.Value = 83;
            Assert.Same(zoom4, map.Image);
            zoom.Value = 100;
            App.WaitFor(() => map.Visible && map.Image != zoom4);
            Assert.NotEqual(zoom4Colour, ((Bitmap)map.Image).GetPixel(0, 0));

            service.Down();
            try {
                zoom.Value = 0;
                // With nothing listening on port 9, the map still becomes visible, holding a 100
                // by 100 image.
                App.WaitFor(() => map.Visible && map.Image.Size == new Size(100, 100));
            } finally {
                service.Up();
            }
            form.Close();
        }
    }

    [Fact]
    public void ZurückAndNeueSucheGoUpALevel()
    {
        using (var form = App.Start()) {
            App.Open(form, "muster", "Muster, Hans");
            string[] details = App.Texts(form);
            App.Click(form, "In der Karte anzeigen");
            SenseListControl list = App.List(form);
            App.WaitFor(() => list.Controls.OfType<PictureBox>().Single().Visible);

            // Going back restores exactly the earlier details texts, removes the picture box and
            // leaves MinimumMovement at 15, the value the list starts with.
            App.Click(form, "Zurück zu den Details");
            Assert.Equal(details, App.Texts(form));
            Assert.Empty(list.Controls.OfType<PictureBox>());
            Assert.Equal(15, list.MinimumMovement);

            App.Click(form, "Zurück zum Suchergebnis");
            // One level further up, the search result shows its header with the count again.
            Assert.Equal("Telefonbuch Resultat: 2 Treffer", App.Texts(form)[0]);

            App.Bar(form, "Neue Suche");
            Assert.Equal(new[] { "Telefonbuch Suche:", "Wer/Was:", "Wo:", "Suchen" }, App.Texts(form).Take(4));
            // The new mask's Wer/Was field is empty and does not keep the last search text.
            Assert.Equal("", App.Shown(form)[1].Text);
            form.Close();
        }
    }
}
