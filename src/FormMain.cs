/*
 * Runs a phone-directory search on Windows Mobile with StedySoft SenseSDK list controls. The
 * search sends the two input fields over HTTP and gets back a feed. The feed's namespaces and
 * prefixes are stripped, and it is parsed into TelBuchEintrag structs, each shown as an expandable
 * result item. Expanding an item builds a detail child list, and from there a map list or a
 * contact list can be opened; childPanel tracks which level is open, and aufräumen steps it back
 * one level. The map image is downloaded on a worker thread under lockvar and handed to the UI
 * thread through Invoke. All pixel values are written for 192 dpi and scaled by berechneDPI.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Text;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE;
using static StedySoft.SenseSDK.DrawingCE.SenseAPIs;


namespace Norronex_App
{
	/// <summary>
	/// Mit dieser Applikation können Personen und Organisationendaten mit dem online Verzeichnis http://www.norronex abgefragt werden.
	/// Ausserdem können Kartenausschnitte von norronex für den gefunden Eintrag angezeigt werden.
	/// Diese Telefonbuchapplikation verwendet das STedySoft SenseSDK. (http://www.sensesdk.com)
	/// </summary>
	public class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Goes into userAgent, which is sent with every HTTP request; the about text in
		/// ladeSuchmaske repeats the number as a literal, so both must be changed together.
		/// </summary>
		public const string version = "1.1";
		/// <summary>
		/// Sent as the User-Agent header on both the search request and the map request.
		/// </summary>
		private const string userAgent = "Norronex App by TallaVia.net / v" + FormMain.version + " (WinMobile 6)";
		/// <summary>
		/// Appended to the search URL as the key parameter without escaping.
		/// </summary>
		private const string searchKey = "YOUR_SEARCH_KEY";
		/// <summary>
		/// Kept as a string because it is concatenated into the URL and compared as text with
		/// totalResult; for example, a feed reporting 350 hits is capped to "200", and the warning
		/// at the end of buttonSuchen_OnClick then appears, as it also does for exactly 200 hits.
		/// </summary>
		private const string maxnum = "200";
		/// <summary>
		/// Initial trackbar value; in zoomTrackbarItem_OnValueChanged, 0.06 * 80 = 4.8 truncates to
		/// 4, which selects zoom value 4.
		/// </summary>
		private const int defaultZoomFaktor = 80;

		/// <summary>
		/// -1 means not yet measured; the first berechneDPI call fills it through ermittleDpi, and
		/// every later call reuses it.
		/// </summary>
		private static float dpiCache = -1;
		/// <summary>
		/// Shared lock object that serializes map downloads in karteLadeThreadRun and writes to the
		/// log file.
		/// </summary>
		private static object lockvar = "";

		/// <summary>
		/// Evaluated once, when the class is first initialized, from the location of the running
		/// assembly.
		/// </summary>
		public static string startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		
		/// <summary>
		/// The list level currently open: keines is the search mask or result list, detail is one
		/// entry, and karte and kontakt are the map and contact lists below detail.
		/// </summary>
		private enum ChildPanel
		{
			keines,
			detail,
			karte,
			kontakt
		}
		
		/// <summary>
		/// Each contact action button stores one of these values in its Tag, and
		/// aktionButtonLos_OnClick reads it back to pick the action.
		/// </summary>
		private enum AktionTyp
		{
			zwischenablage,
			anrufenTel,
			anrufenMobile,
			sms,
			email,
			website,
			öffnen
		}
		
		/// <summary>
		/// Holds the values that the feed delivers as extra elements told apart by their attribute;
		/// getExtraTags fills it and buttonSuchen_OnClick copies it into the entry.
		/// </summary>
		private struct ExtraWerte
		{
			public string mobile;
			public string fax;
			public string email;
			public string website;
		}
		
		/// <summary>
		/// Selects which branch runs in panelInhalt_OnBeforeShowItemChildren, zurückButton_OnClick
		/// and aufräumen, so every transition must update it.
		/// </summary>
		private ChildPanel childPanel = ChildPanel.keines;
		/// <summary>
		/// After FormMain_Load, this holds the second, gray panel; the first, black panel stays in
		/// Controls as a one-pixel line above it, and all bottom buttons are added here.
		/// </summary>
		private System.Windows.Forms.Panel menüleiste = new Panel();
		private SenseListControl panelInhalt = new SenseListControl();
		private ArrayList aktionButtons = new ArrayList();
		/// <summary>
		/// Panning threshold of the list, saved at load time; the map view raises it to 9999 so the
		/// picture does not scroll, and aufräumen restores it.
		/// </summary>
		private int saveMinimumMovement = 0;
		/// <summary>
		/// The single wait animation; null whenever none is shown, and both the search and the map
		/// load create it and remove it again.
		/// </summary>
		private AnimateCtl warteIcon = null;
		private SensePanelTextboxItem textboxWerWas = null;
		private SensePanelTextboxItem textboxWo = null;
		/// <summary>
		/// Line count set as a side effect of getSecondaryText and read right after it to size the
		/// detail item.
		/// </summary>
		private int labelhöhe = 0;
		/// <summary>
		/// The item whose Children are currently shown: the result item at detail level, or the
		/// hidden karte or kontakt item one level below.
		/// </summary>
		private SensePanelMoreItem workItem = null;
		/// <summary>
		/// Copy of the opened entry, read by the contact actions and by the map thread when it
		/// builds its URL.
		/// </summary>
		private TelBuchEintrag workEintrag;
		private PictureBox kartePictureBox = null;
		private SensePanelTrackbarItem zoomTrackbarItem = null;
		private Thread karteLadeThread = null;
		/// <summary>
		/// The zd value of the last map request; setting it to -1 makes the next trackbar call
		/// count as a change and reload the map.
		/// </summary>
		private int zoomfaktor = 0;
		/// <summary>
		/// Bitmap produced by the map thread, or the Disconnected resource image after a failed
		/// load; aktualisiereKartenBild puts it into the picture box.
		/// </summary>
		private Bitmap kartenBildCache = null;
		/// <summary>
		/// Taken from the picture box on the UI thread so the worker thread can build the URL
		/// without touching the control.
		/// </summary>
		private Size kartenBildSize;
		
		/// <summary>
		/// One search hit, all fields strings; missing tags become "" through getXmlTag, which is
		/// why the code tests for "" rather than null, and the struct rides boxed in the result
		/// item's Tag.
		/// </summary>
		private struct TelBuchEintrag
		{
			public string id;
			public string typ;
			public string name;
			public string vorname;
			public string frauenname;
			public string subname;
			public string strasse;
			public string hausnr;
			public string plz;
			public string ort;
			public string postfach;
			public string postfachPlz;
			public string postfachOrt;
			
			public string kanton;
			/// <summary>
			/// Any non-empty value makes getSecondaryText append " *" to the phone, mobile, fax and
			/// e-mail lines.
			/// </summary>
			public string nopromo;
			public string telefon;
			public string beruf;
			/// <summary>
			/// All category elements of the entry joined with ", " by getExtraTagListe.
			/// </summary>
			public string rubrik;
			public string mobile;
			public string fax;
			public string email;
			public string website;
			public string copyright;
			
			/// <summary>
			/// The href of the link whose title is Details; when it is non-empty, the
			/// open-in-browser action is offered.
			/// </summary>
			public string url;
		}
		
		/// <summary>
		/// Only lays out the empty form; the visible controls are built in FormMain_Load.
		/// </summary>
		public FormMain() //	Konstruktor
		{
			InitializeComponent();
		}

		/// <summary>
		/// Order matters: the language file must exist before Txt.init, and every Txt.S call that
		/// builds the UI below depends on that init.
		/// </summary>
		private void FormMain_Load(object sender, System.EventArgs e)
		{
			/* Sprachdatei */
			FileInfo fileInfo = new FileInfo(Txt.SprachDatei);
			// A missing or zero-length language file shows FormSprache modally before any text is
			// loaded.
			if (!fileInfo.Exists || fileInfo.Length == 0) {
				FormSprache formSprache = new FormSprache();
				formSprache.ShowDialog();
			}
			Txt.init();

			/* Informationen zwischenspeichern */
			this.saveMinimumMovement = this.panelInhalt.MinimumMovement;

			/* Menüleiste */
			int mlhöhe = berechneDPI(60);
			// The gray bar is one pixel shorter than the bar area so the black panel shows as a
			// line above it; at 96 dpi, mlhöhe is 30, so the black line sits at ClientHeight - 30
			// and the gray panel is 29 high.
			int hlhöhe = mlhöhe - 1;
			menüleiste = new Panel();
			this.menüleiste.Size = new System.Drawing.Size(ClientSize.Width, 1);
			this.menüleiste.Location = new System.Drawing.Point(0, this.ClientSize.Height - mlhöhe);
			this.menüleiste.BackColor = Color.Black;
			this.Controls.Add(this.menüleiste);
			// Replaces the field with a new panel; the black panel stays on the form but is no
			// longer reachable through the field.
			menüleiste = new Panel();
			this.menüleiste.Size = new System.Drawing.Size(ClientSize.Width, hlhöhe);
			this.menüleiste.Location = new System.Drawing.Point(0, this.ClientSize.Height - hlhöhe);
			this.menüleiste.BackColor = Color.DarkGray;
			this.Controls.Add(this.menüleiste);
			
			/* Inhaltsbereich */
			panelInhalt = new SenseListControl();
			this.panelInhalt.Location = new System.Drawing.Point(0, 0);
			// menüleiste.Height is now the gray panel's height, so the list ends where the gray
			// bar begins.
			this.panelInhalt.Size = new System.Drawing.Size(this.ClientSize.Width, this.ClientSize.Height - this.menüleiste.Height);
			this.panelInhalt.IsMenuScrollType = false;
			this.panelInhalt.IsSecondaryScrollType = false;
			this.Controls.Add(this.panelInhalt);
			// These three events drive all child-list navigation: building children before they
			// show, loading the map after they show, and cleaning up when they close.
			this.panelInhalt.OnBeforeShowItemChildren += new SenseListControl.BeforeShowItemChildrenHandler(this.panelInhalt_OnBeforeShowItemChildren);
			this.panelInhalt.OnShowItemChildren += new SenseListControl.ShowItemChildrenHandler(this.panelInhalt_OnShowItemChildren);
			this.panelInhalt.OnHideItemChildren += new SenseListControl.HideItemChildrenHandler(this.panelInhalt_OnHideItemChildren);
			
			/* Suchmaske laden*/
			this.ladeSuchmaske();

			/* Vor dem Beenden muss das panelInhalt.SIP von dem panel instanziert worden sein.
			 * Wenn das nicht auf diese Art gemacht wird, kann es bei einem OutOfMemory-Exeption passieren
			 * das man die Applikation unterbrechen kann.
			 * -> Der OS-Prozess wird von der OutOfMemory nicht angetastet. Auch das SIP nicht. Aber das
			 * ReferenceCounter des SIP ist vier mal der erlaubten Reference-Anzahl angestigen und dieser Wert
			 * wird aber nie wieder zurückgesetzt. Auch nicht wenn man die Komponente auf eine andere Form lädt.
			 */
			this.Closed += new EventHandler(this.FormMain_Closed);
		}
		
		/// <summary>
		/// Rebuilds the start screen from scratch: the quit button, both input fields, the search
		/// button and an about item; childPanel goes back to keines.
		/// </summary>
		private void ladeSuchmaske()	// Initialisierung unter childPanel==keines
		{
			/* Evententfernen und Objekte auflösen */
			this.menüleiste.Controls.Clear();
			// Clearing both containers first keeps items and buttons from an earlier result list
			// from piling up.
			this.panelInhalt.Clear();

			/* Ram aufräumen */
			GC.Collect();
			// Collect and DoEvents run before the new items are built, so memory from the cleared
			// list is freed and pending messages are handled first.
			Application.DoEvents();

			/* Suchmaske */
			this.childPanel = ChildPanel.keines;
			// Paired with EndUpdate and ResumeLayout after all items are added, so the list
			// redraws once instead of once per item.
			this.menüleiste.SuspendLayout();
			this.panelInhalt.BeginUpdate();

			//	buttonBeenden
			SenseButtonControl buttonBeenden = new SenseButtonControl();
			// Design coordinates at 192 dpi; at 96 dpi, (260, 0) becomes (130, 0) and the size
			// becomes 100 x 25.
			buttonBeenden.Location = PointDPI(260, 0);
			buttonBeenden.Size = SizeDPI(200, 50);
			buttonBeenden.Text = Txt.S(5, "Beenden");
			buttonBeenden.Click += new EventHandler(this.buttonBeenden_Click);
			this.menüleiste.Controls.Add(buttonBeenden);

			//	Divider00
			this.panelInhalt.AddItem(new SensePanelDividerItem("Divider00", Txt.S(1, "Telefonbuch Suche:")));

			//	textboxWerWas
			this.textboxWerWas = new SensePanelTextboxItem();
			this.textboxWerWas.LabelWidth = 100;
			this.textboxWerWas.LabelText = Txt.S(2, "Wer/Was:");
			this.textboxWerWas.LayoutSytle = SenseTexboxLayoutStyle.Horizontal;
			this.textboxWerWas.ShowSeparator = false;
			this.panelInhalt.AddItem(this.textboxWerWas);
			
			//	textboxWo
			this.textboxWo = new SensePanelTextboxItem();
			this.textboxWo.LabelWidth = 100;
			this.textboxWo.LabelText = Txt.S(3, "Wo:");
			this.textboxWo.LayoutSytle = SenseTexboxLayoutStyle.Horizontal;
			this.textboxWo.ShowSeparator = false;
			this.panelInhalt.AddItem(this.textboxWo);
			
			//	buttonSuchen
			SensePanelButtonItem buttonSuchen = new SensePanelButtonItem();
			buttonSuchen.Text = Txt.S(4, "Suchen");
			buttonSuchen.ShowSeparator = true;
			buttonSuchen.OnClick += new SensePanelButtonItem.ClickEventHandler(this.buttonSuchen_OnClick);
			this.panelInhalt.AddItem(buttonSuchen);

			//	ErsterLeererPanelItem
			SensePanelItem erstesPanelItem = new SensePanelItem();
			erstesPanelItem.PrimaryText = " ";
			erstesPanelItem.PrimaryTextLineHeight = SenseAPIs.SenseFont.PanelTextLineHeight.SingleLine;
			erstesPanelItem.Height = 100;
			// Shown under a blank primary line in a 100-unit-high item at the end of the mask.
			erstesPanelItem.SecondaryText = "Norronex App - Version 1.1\nby: http://www.tallavia.net";
			erstesPanelItem.ShowSeparator = false;
			this.panelInhalt.AddItem(erstesPanelItem);

			//	panelInhalt
			this.panelInhalt.EndUpdate();
			// Closes the layout suspension begun before the items were added.
			this.menüleiste.ResumeLayout();
			
			//	Anzeige neustarten
			Application.DoEvents();
			
			//	WindowsLeiste wieder einblenden
			SIP.Enable(this.panelInhalt.Handle);
		}
		
		/// <summary>
		/// Clears and disposes the list when the form closes; the comment in FormMain_Load explains
		/// why this must run before the form ends.
		/// </summary>
		private void FormMain_Closed(object sender, System.EventArgs e)
		{
			/* Objekt auflösen */
			this.panelInhalt.Clear();
			this.panelInhalt.Dispose();
		}

		/// <summary>
		/// Runs the search synchronously on the UI thread: it swaps the bottom buttons, shows the
		/// wait icon, fetches the feed, adds one expandable item per entry and finally removes the
		/// icon.
		/// </summary>
		private void buttonSuchen_OnClick(object Sender)
		{
			/* Suchfelder einlesen */
			String werWas = this.textboxWerWas.Text;
			String wo = this.textboxWo.Text;
			// One filled field is enough; only when both are empty does the user get a hint, and
			// the current screen is left as it is.
			if (werWas == "" && wo == "") {
				SenseMessageBox.Show(Txt.S(8, "Bitte eine Suchanfrage eingeben."), Txt.S(7, "Hinweis"), SenseMessageBoxButtons.OK);
				return;
			}
			
			/* Evententfernen und Objekte auflösen */
			this.panelInhalt.Clear();
			this.menüleiste.Controls.Clear();

			/* Animation einschalten */
			this.warteIcon = new AnimateCtl();
			this.warteIcon.Size = new Size(32, 32);
			// Centers the 32-pixel icon in the client area; with a 480-wide client, Left is (480 -
			// 32) / 2 = 224.
			this.warteIcon.Location = new System.Drawing.Point((this.ClientSize.Width - 32) / 2, (this.ClientSize.Height - 32) / 2);
			this.warteIcon.BackColor = SenseColors.List_Background;
			this.panelInhalt.Controls.Add(this.warteIcon);
			this.warteIcon.StartAnimation(Properties.Resources.Load, 32, 100);
			// Lets the icon paint before the blocking HTTP call below holds the UI thread.
			Application.DoEvents();

			/* Ram aufräumen */
			GC.Collect();
			Application.DoEvents();

			/* Suchmaske */
			this.menüleiste.SuspendLayout();
			this.panelInhalt.BeginUpdate();

			//	buttonNeu
			SenseButtonControl buttonNeu = new SenseButtonControl();
			// Two buttons side by side, each 220 design units wide, at 10 and 250; at 192 dpi they
			// fill the 480-pixel width with gaps of 10 and 20.
			buttonNeu.Location = PointDPI(10, 0);
			buttonNeu.Size = SizeDPI(220, 50);
			buttonNeu.Text = Txt.S(12, "Neue Suche");
			buttonNeu.Click += new EventHandler(this.buttonNeu_Click);
			this.menüleiste.Controls.Add(buttonNeu);

			//	buttonBeenden
			SenseButtonControl buttonBeenden = new SenseButtonControl();
			buttonBeenden.Location = PointDPI(250, 0);
			buttonBeenden.Size = SizeDPI(220, 50);
			buttonBeenden.Text = Txt.S(5, "Beenden");
			buttonBeenden.Click += new EventHandler(this.buttonBeenden_Click);
			this.menüleiste.Controls.Add(buttonBeenden);

			/* Telefonbuch-Datenbank abfragen und Resultat prüfen */
			String result = this.getHTTPrequest(werWas, wo);
			
			// Verbindung fehlerhaft
			if (result == "") {
				// getHTTPrequest has already shown the connection error, so this path only adds an
				// error divider, removes the wait icon, and keeps the new-search and quit buttons.
				this.panelInhalt.AddItem(new SensePanelDividerItem("Divider02", Txt.S(11, "Telefonbuch Resultat: Fehler!")));
				this.panelInhalt.EndUpdate();
				warteIcon.StopAnimation();
				this.panelInhalt.Controls.Remove(this.warteIcon);
				warteIcon.Dispose();
				warteIcon = null;
				return;
			}

			/* Suchresultat in XML-Format umwandeln */
			XmlDocument xd = new XmlDocument();
			// Parses the text that getHTTPrequest has already stripped of namespaces, so the plain
			// XPath names below can match.
			xd.LoadXml(result);
			XmlNode xn = xd.DocumentElement;
			// An absolute path from the document root; it only matches because the openSearch:
			// prefix was removed from totalResults.
			String totalResult = FormMain.getXmlTag(xn, "/feed/totalResults");
			if (Convert.ToInt32(totalResult) > Convert.ToInt32(FormMain.maxnum))
				totalResult = FormMain.maxnum;
			this.panelInhalt.AddItem(new SensePanelDividerItem("Divider02", Txt.S(10, "Telefonbuch Resultat: {1} Treffer", totalResult)));
			// Finds entry elements at any depth; each one becomes one list item.
			XmlNodeList xnlist = xd.GetElementsByTagName("entry");

			/* Die Einträge holen und im Panel anzeigen */
			foreach (XmlNode xnen in xnlist) {
				TelBuchEintrag eintrag = new TelBuchEintrag();
				eintrag.id = FormMain.getXmlTag(xnen, "id");//	0
				eintrag.typ = FormMain.getXmlTag(xnen, "type");//	1
				eintrag.name = FormMain.getXmlTag(xnen, "name");//	2
				eintrag.vorname = FormMain.getXmlTag(xnen, "firstname");//	3
				eintrag.frauenname = FormMain.getXmlTag(xnen, "maidenname");//	4
				eintrag.subname = FormMain.getXmlTag(xnen, "subname");//	5
				eintrag.strasse = FormMain.getXmlTag(xnen, "street");//	6
				eintrag.hausnr = FormMain.getXmlTag(xnen, "streetno");//	7
				eintrag.plz = FormMain.getXmlTag(xnen, "zip");//	8
				eintrag.ort = FormMain.getXmlTag(xnen, "city");//	9
				eintrag.postfach = FormMain.getXmlTag(xnen, "pobox");//	10
				eintrag.postfachPlz = FormMain.getXmlTag(xnen, "poboxzip");//	11
				eintrag.postfachOrt = FormMain.getXmlTag(xnen, "poboxcity");//	12
				eintrag.kanton = FormMain.getXmlTag(xnen, "canton");//	13
				eintrag.nopromo = FormMain.getXmlTag(xnen, "nopromo");//	14
				eintrag.telefon = FormMain.getXmlTag(xnen, "phone");//	15
				eintrag.beruf = FormMain.getXmlTag(xnen, "occupation");//	16
				// Category may occur several times per entry, so it is joined into one string
				// rather than read once.
				eintrag.rubrik = FormMain.getExtraTagListe(xnen, "category");//	17
				eintrag.copyright = FormMain.getXmlTag(xnen, "copyright");//	18
				eintrag.url = FormMain.getUrlTag(xnen);//	20
				// Mobile, fax, e-mail and website come from extra elements rather than from their
				// own tags, so they are read together and copied over.
				ExtraWerte extra = FormMain.getExtraTags(xnen);//	21..
				eintrag.mobile = extra.mobile;
				eintrag.fax = extra.fax;
				eintrag.email = extra.email;
				eintrag.website = extra.website;
				
				//	Daten aufbereiten
				//panel1Text
				String panel1Text = eintrag.name;
				// A name X with first name Y gives "X, Y"; without a first name, only "X" is
				// shown.
				if (eintrag.vorname != "")
					panel1Text += ", " + eintrag.vorname;
				
				//param2Text
				String panel2Text = eintrag.strasse + " " + eintrag.hausnr;
				// Parts are joined with single spaces even when some are empty, so missing fields
				// leave extra spaces.
				String panel3Text = eintrag.plz + " " + eintrag.ort + " " + eintrag.kanton;

				//	Panel erstellen
				SensePanelMoreItem eintragItem = new SensePanelMoreItem(eintrag.id);

				eintragItem.ButtonAnimation = true;
				eintragItem.ShowSeparator = true;
				eintragItem.PrimaryText = panel1Text;
				eintragItem.SecondaryText = panel2Text + "\n" + panel3Text;
				eintragItem.PrimaryTextLineHeight = SenseAPIs.SenseFont.PanelTextLineHeight.SingleLine;
				// 94 design units, so 47 pixels at 96 dpi.
				eintragItem.Height = berechneDPI(94);
				// The boxed struct is unboxed again in panelInhalt_OnBeforeShowItemChildren when
				// the item is expanded.
				eintragItem.Tag = eintrag;
				this.panelInhalt.AddItem(eintragItem);
			}

			/* panelInhalt neuzeichnen */
			this.panelInhalt.EndUpdate();
			// Ends the layout suspension begun before the feed was fetched.
			this.menüleiste.ResumeLayout();
			
			//	Animation ausschalten
			warteIcon.StopAnimation();
			this.panelInhalt.Controls.Remove(this.warteIcon);
			warteIcon.Dispose();
			warteIcon = null;
			
			//	Anzeige neustarten
			Application.DoEvents();

			/* Warnung wen mehr als 200 Einträger vorhanden waren */
			if (totalResult == FormMain.maxnum) {
				// The warning comes after the list has been drawn, so the results are visible
				// behind the message box.
				Application.DoEvents();
				String warnung = Txt.S(13, "Es können maximal {1} Einträge angezeigt werden.\nBitte die Suche verfeinern.", FormMain.maxnum);
				SenseMessageBox.Show(warnung, Txt.S(7, "Hinweis"), SenseMessageBoxButtons.OK);
			}
		}
		
		/// <summary>
		/// aufräumen(null) first releases any open child level, including map resources, before the
		/// mask is rebuilt; the null sender skips the selection reset.
		/// </summary>
		private void buttonNeu_Click(object sender, System.EventArgs e)
		{
			this.aufräumen(null);
			this.ladeSuchmaske();
		}

		/// <summary>
		/// Disposes the list before Application.Exit, just as FormMain_Closed does when the form
		/// closes.
		/// </summary>
		private void buttonBeenden_Click(object sender, System.EventArgs e)
		{
			/* Objekt auflösen */
			this.panelInhalt.Clear();
			this.panelInhalt.Dispose();
			Application.Exit();
		}

		/// <summary>
		/// Called before the children of an expandable item appear; it builds them from childPanel
		/// and the sender's Tag and never sets Cancel, so the expansion always proceeds.
		/// </summary>
		private void panelInhalt_OnBeforeShowItemChildren(SenseListControl.ISenseListItem Sender, ref bool Cancel)
		{
			// Detail-Panel
			this.panelInhalt.SuspendLayout();
			this.panelInhalt.BeginUpdate();

			// First level: the sender is a result item whose Tag holds a TelBuchEintrag.
			if (this.childPanel == ChildPanel.keines) {
				this.childPanel = ChildPanel.detail;
				
				workItem = (SensePanelMoreItem)Sender;
				// The unboxing is only valid for result items, whose Tag is the struct; the hidden
				// map and contact items carry strings, which is why this branch runs only at level
				// keines.
				workEintrag = (TelBuchEintrag)workItem.Tag;
				// Clears children left from an earlier opening of the same result item.
				this.workItem.Children.Clear();

				// GC (Garbage Collector) vor dem Erstellen der Liste ausführen
				GC.Collect();
				Application.DoEvents();

				this.workItem.Children.Add(new SensePanelDividerItem("Divider03", Txt.S(20, "Telefonbuch Eintrag:")));

				//url nicht anzeigen!
				SensePanelItem eintragPanel = new SensePanelItem();
				eintragPanel.PrimaryText = this.getPrimaryText(workEintrag);
				// getSecondaryText must run before the height is set below, because it computes
				// labelhöhe.
				eintragPanel.SecondaryText = this.getSecondaryText(workEintrag);
				eintragPanel.ShowSeparator = true;
				eintragPanel.PrimaryTextLineHeight = SenseAPIs.SenseFont.PanelTextLineHeight.SingleLine;
				// The height grows by 23 design units per text line; for example, labelhöhe 9
				// gives 45 + 207 = 252, which is 126 pixels at 96 dpi.
				eintragPanel.Height = berechneDPI(45 + labelhöhe * 23);
				eintragPanel.ButtonAnimation = false;
				this.workItem.Children.Add(eintragPanel);

				// The map button appears only when there is a town, since the map URL is built
				// from the postcode, town, street and house number.
				if (workEintrag.ort != "") {
					this.workItem.Children.Add(new SensePanelDividerItem("Divider04", Txt.S(30, "Karte")));
					SensePanelButtonItem karteButton = new SensePanelButtonItem();
					karteButton.Text = Txt.S(31, "In der Karte anzeigen");
					karteButton.Height = berechneDPI(75);
					karteButton.ShowSeparator = true;
					karteButton.OnClick += new SensePanelButtonItem.ClickEventHandler(karteButton_OnClick);
					this.workItem.Children.Add(karteButton);
					// The invisible item with Tag "karte" is the real parent of the map list; the
					// button's Tag points to it so karteButton_OnClick can open it.
					SensePanelMoreItem karteMore = new SensePanelMoreItem();
					karteMore.Visible = false;
					karteMore.Tag = "karte";
					this.workItem.Children.Add(karteMore);
					karteButton.Tag = karteMore;
				}
				
				// A back button that returns from the detail list to the result list.
				this.workItem.Children.Add(new SensePanelDividerItem("Divider05", Txt.S(32, "Zurück")));
				SensePanelButtonItem zurückButton = new SensePanelButtonItem();
				zurückButton.Text = Txt.S(33, "Zurück zum Suchergebnis");
				zurückButton.Height = berechneDPI(75);
				zurückButton.ShowSeparator = true;
				zurückButton.OnClick += new SensePanelButtonItem.ClickEventHandler(this.zurückButton_OnClick);
				this.workItem.Children.Add(zurückButton);

				this.workItem.Children.Add(new SensePanelDividerItem("Divider06", Txt.S(35, "Kontakt")));
				SensePanelButtonItem kontaktButton = new SensePanelButtonItem();
				kontaktButton.Text = Txt.S(36, "Kontakt anrufen, kontaktieren...");
				kontaktButton.Height = berechneDPI(75);
				kontaktButton.ShowSeparator = false;
				kontaktButton.OnClick += new SensePanelButtonItem.ClickEventHandler(this.kontaktButton_OnClick);
				this.workItem.Children.Add(kontaktButton);
				// Same hidden-parent pattern as the map: Tag "kontakt" selects the contact branch
				// when this item is opened.
				SensePanelMoreItem kontaktMore = new SensePanelMoreItem();
				kontaktMore.Visible = false;
				kontaktMore.Tag = "kontakt";
				this.workItem.Children.Add(kontaktMore);
				kontaktButton.Tag = kontaktMore;
				
				// Layout and updates resume only after every detail child is in place, so the list
				// redraws once.
				this.panelInhalt.ResumeLayout();
				this.panelInhalt.EndUpdate();
				
				return;
			}
			
			// Karte-Panel
			if (this.childPanel == ChildPanel.detail && Sender.Tag.ToString() == "karte") {
				this.childPanel = ChildPanel.karte;

				workItem = (SensePanelMoreItem)Sender;
				// Clears children from an earlier map opening before building them again.
				this.workItem.Children.Clear();
				
				// GC (Garbage Collector) vor dem Erstellen der Liste ausführen
				GC.Collect();
				Application.DoEvents();

				//Panning unterdrüchen
				this.panelInhalt.MinimumMovement = 9999;

				//Kartebild neu laden
				int maxkartenbild = this.panelInhalt.Width - berechneDPI(80);
				// The picture leaves room for the trackbar and back button and is capped at 400
				// pixels; with the list 637 high at 192 dpi, 637 - 224 = 413 is capped to 400, and
				// the width is 480 - 80 = 400.
				int maxkartenbildheight = this.panelInhalt.Height - berechneDPI(224);
				if (maxkartenbildheight > 400) maxkartenbildheight = 400;
				this.kartePictureBox = new PictureBox();
				// The picture box lies directly on panelInhalt, over the placeholder item below,
				// rather than being a list child itself.
				this.kartePictureBox.Top = berechneDPI(37);
				this.kartePictureBox.Left = (this.ClientSize.Width - maxkartenbild) / 2;
				this.kartePictureBox.Width = maxkartenbild;
				this.kartePictureBox.Height = maxkartenbildheight;
				this.kartePictureBox.BackColor = SenseColors.List_Background;
				this.kartePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
				// Hidden until aktualisiereKartenBild has an image, so no empty frame shows during
				// the download.
				this.kartePictureBox.Visible = false;
				this.panelInhalt.Controls.Add(this.kartePictureBox);
				// Read on the UI thread here; the worker thread uses only this copy when it builds
				// the URL.
				this.kartenBildSize = this.kartePictureBox.Size;

				//Panels und Buttons anzeigen
				this.workItem.Children.Add(new SensePanelDividerItem("Divider03", Txt.S(40, "Karte:")));
				SensePanelItem kartePanel = new SensePanelItem();
				kartePanel.Visible = true;
				kartePanel.Enabled = false;
				// An empty, disabled item tall enough to hold the picture box that overlays it,
				// plus a 10-unit margin.
				kartePanel.Height = this.kartePictureBox.Height + berechneDPI(10);
				kartePanel.ButtonAnimation = false;
				this.workItem.Children.Add(kartePanel);

				this.zoomTrackbarItem = new SensePanelTrackbarItem();
				this.zoomTrackbarItem.Text = Txt.S(41, "Zoom-Faktor:");
				// The value is set before the handler is attached, so no load starts yet; the
				// first load comes from panelInhalt_OnShowItemChildren.
				this.zoomTrackbarItem.Value = FormMain.defaultZoomFaktor;
				this.zoomTrackbarItem.OnValueChanged += new SensePanelTrackbarItem.ValueEventHandler(this.zoomTrackbarItem_OnValueChanged);
				this.workItem.Children.Add(this.zoomTrackbarItem);

				this.workItem.Children.Add(new SensePanelDividerItem("Divider04", Txt.S(32, "Zurück")));
				SensePanelButtonItem zurückButton = new SensePanelButtonItem();
				zurückButton.Text = Txt.S(34, "Zurück zu den Details");
				zurückButton.Height = berechneDPI(75);
				zurückButton.ShowSeparator = false;
				zurückButton.OnClick += new SensePanelButtonItem.ClickEventHandler(this.zurückButton_OnClick);
				this.workItem.Children.Add(zurückButton);

				// Layout and updates resume once the whole map list is built.
				this.panelInhalt.ResumeLayout();
				this.panelInhalt.EndUpdate();

				return;
			}

			// Kontakt-Panel
			if (this.childPanel == ChildPanel.detail && Sender.Tag.ToString() == "kontakt") {
				this.childPanel = ChildPanel.kontakt;

				workItem = (SensePanelMoreItem)Sender;
				this.workItem.Children.Clear();
				
				// GC (Garbage Collector) vor dem Erstellen der Liste ausführen
				GC.Collect();
				Application.DoEvents();

				this.workItem.Children.Add(new SensePanelDividerItem("Divider03", Txt.S(50, "Kontakt:")));
				
				//Panels und Buttons anzeigen
				String textSecondaryText = Txt.S(51, "Eintrag in die Zwischenablage kopieren");
				// Copying to the clipboard is always offered, since a name and address are always
				// there to copy.
				this.neuerAktionButton(textSecondaryText, AktionTyp.zwischenablage);
				
				// Landline calls are offered only when the entry has a phone number.
				if (workEintrag.telefon != "") {
					textSecondaryText = Txt.S(52, "Anrufen:") + " " + this.getTelefon(workEintrag.telefon);
					this.neuerAktionButton(textSecondaryText, AktionTyp.anrufenTel);
				}
				
				// A mobile number offers both a call and an SMS.
				if (workEintrag.mobile != "") {
					textSecondaryText = Txt.S(52, "Anrufen:") + " " + this.getTelefon(workEintrag.mobile);
					this.neuerAktionButton(textSecondaryText, AktionTyp.anrufenMobile);
					textSecondaryText = Txt.S(53, "SMS schreiben:") + " " + this.getTelefon(workEintrag.mobile);
					this.neuerAktionButton(textSecondaryText, AktionTyp.sms);
				}
				
				// E-mail is offered only when an address is present.
				if (workEintrag.email != "") {
					textSecondaryText = Txt.S(54, "E-Mail schreiben");
					this.neuerAktionButton(textSecondaryText, AktionTyp.email);
				}
				
				if (workEintrag.website != "") {
					textSecondaryText = Txt.S(55, "Webseite besuchen");
					this.neuerAktionButton(textSecondaryText, AktionTyp.website);
				}
				
				// Offered only when a Details link was found in the feed.
				if (workEintrag.url != "") {
					textSecondaryText = Txt.S(56, "Eintrag im Webbrowser öffnen");
					this.neuerAktionButton(textSecondaryText, AktionTyp.öffnen);
				}
				
				this.workItem.Children.Add(new SensePanelDividerItem("Divider04", Txt.S(32, "Zurück")));
				SensePanelButtonItem zurückButton = new SensePanelButtonItem();
				zurückButton.Text = Txt.S(34, "Zurück zu den Details");
				zurückButton.Height = berechneDPI(75);
				zurückButton.ShowSeparator = false;
				zurückButton.OnClick += new SensePanelButtonItem.ClickEventHandler(this.zurückButton_OnClick);
				this.workItem.Children.Add(zurückButton);

				this.panelInhalt.ResumeLayout();
				this.panelInhalt.EndUpdate();
			}

		}
		
		/// <summary>
		/// Runs after the children are visible, so the picture box position is final; zoomfaktor -1
		/// makes the default value count as a change, and the map always reloads on entry.
		/// </summary>
		private void panelInhalt_OnShowItemChildren(SenseListControl.ISenseListItem Sender)
		{
			if (this.childPanel == ChildPanel.karte) {
				//Kartenbild laden
				this.zoomfaktor = -1;
				this.zoomTrackbarItem_OnValueChanged(null, FormMain.defaultZoomFaktor);
			}
		}
		
		/// <summary>
		/// Maps the trackbar to zoom values and starts a new download only when the value really
		/// changes; for example, 80 gives 4, 100 gives 1 and 16 gives 512.
		/// </summary>
		private void zoomTrackbarItem_OnValueChanged(object Sender, int Value)
		{
			//Trackbar: 0..100 --> 0..6
			int zahl = (int)(0.06 * Value);
			//zoomfaktor: 0..6 --> 512, 128, 32, 8, 4, 2, 1
			int altzoomfaktor = this.zoomfaktor;
			// Seven steps, each a factor of two or four apart, from 512 at the left end to 1 at
			// the right end.
			switch (zahl) {
				case 0:	this.zoomfaktor = 512;
				break;
				case 1:	this.zoomfaktor = 128;
				break;
				case 2:	this.zoomfaktor = 32;
				break;
				case 3:	this.zoomfaktor = 8;
				break;
				case 4:	this.zoomfaktor = 4;
				break;
				case 5:	this.zoomfaktor = 2;
				break;
				case 6:	this.zoomfaktor = 1;
				break;
			}
			
			//Aktualisieren?
			if (this.zoomfaktor == altzoomfaktor)
				return;
			// A null picture box means the map view is closed, so no download starts.
			if (this.kartePictureBox == null)
				return;

			//Kartenbild ausblenden
			this.kartePictureBox.Visible = false;

			//Früheren Thread beenden
			if (this.karteLadeThread != null) {
				// Only one map download may run at a time; the previous thread is aborted before a
				// new one starts.
				this.karteLadeThread.Abort();
				Application.DoEvents();
			}
			
			//Animation einschalten
			if (this.warteIcon == null) {
				// Centers the 32-pixel icon over the picture box; if an icon is already showing,
				// it is kept.
				int warteIconLeft = this.kartePictureBox.Left + (this.kartePictureBox.Width - 32) / 2;
				int warteIconTop = this.kartePictureBox.Top + (this.kartePictureBox.Height - 32) / 2;
				this.warteIcon = new AnimateCtl();
				this.warteIcon.Size = new Size(32, 32);
				this.warteIcon.Location = new System.Drawing.Point(warteIconLeft, warteIconTop);
				this.warteIcon.BackColor = SenseColors.List_Background;
				this.panelInhalt.Controls.Add(this.warteIcon);
				this.warteIcon.StartAnimation(Properties.Resources.Load, 32, 100);
				Application.DoEvents();
			}
			
			//Karte neu laden
			karteLadeThread = new Thread(new ThreadStart(this.karteLadeThreadRun));
			// The worker thread delivers its result back through Invoke to aktualisiereKartenBild.
			karteLadeThread.Start();
		}
		
		/// <summary>
		/// Runs on the worker thread: it downloads the map under lockvar, stores the bitmap or a
		/// fallback image, and then calls back into the UI thread outside the lock.
		/// </summary>
		private void karteLadeThreadRun()
		{
			lock (FormMain.lockvar) {
				// Built from the current zoom value, the entry's address and the picture size, so
				// the server returns an image that exactly fits the box.
				String url = "http://map.norronex/chmap.jpg?layer=sym,fg,copy,circle&zd="+zoomfaktor+"&cache=0&base="+workEintrag.plz+"-"+workEintrag.ort+"%2F"+workEintrag.strasse+"-"+workEintrag.hausnr+"&w="+this.kartenBildSize.Width+"&h="+this.kartenBildSize.Height;
				
				try {
					HttpWebRequest WebRq=(HttpWebRequest)WebRequest.Create(url);
					// A request waits 10 seconds at most before it fails over to the fallback
					// image.
					WebRq.Timeout = 10000;
					WebRq.UserAgent = FormMain.userAgent;
					using (HttpWebResponse WebRes=(HttpWebResponse)WebRq.GetResponse()) {
						Stream ResponseStream=WebRes.GetResponseStream();
						// The bitmap is decoded from the response stream before the stream and
						// response are closed.
						this.kartenBildCache = new Bitmap(ResponseStream);
						ResponseStream.Close();
					}
				} catch {
					// Any failure, whether network or image decoding, shows the Disconnected
					// resource image instead.
					this.kartenBildCache = Properties.Resources.Disconnected;
				}
			}

			KarteBildAnzeigeDelegate deleg = new KarteBildAnzeigeDelegate(this.aktualisiereKartenBild);
			// Invoke blocks this thread until the UI thread has finished aktualisiereKartenBild.
			this.Invoke(deleg);
		}
		
		private delegate void KarteBildAnzeigeDelegate();

		/// <summary>
		/// Runs on the UI thread; it always removes the wait icon and shows the image only if the
		/// map view is still open.
		/// </summary>
		private void aktualisiereKartenBild()
		{
			//Animation ausschalten
			this.karteLadeThread = null;
			if (this.warteIcon != null) {
				this.warteIcon.StopAnimation();
				this.panelInhalt.Controls.Remove(this.warteIcon);
				warteIcon.Dispose();
				warteIcon = null;
			}
			
			//Kartenansicht inzwischen verlassen?
			if (this.kartePictureBox == null)
				return;

			//Kartenbild anzeigen, das frühere freigeben
			Image altesBild = this.kartePictureBox.Image;
			// The new image is set before the old one is disposed, so the box never shows a
			// disposed image; disposal is skipped when the same bitmap is set again.
			this.kartePictureBox.Image = this.kartenBildCache;
			if (altesBild != null && altesBild != this.kartenBildCache)
				altesBild.Dispose();
			this.kartePictureBox.Visible = true;
			Application.DoEvents();
		}

		/// <summary>
		/// In the map view, the wait icon and picture box sit directly on panelInhalt, so they are
		/// removed or hidden by hand before ShowParent; state cleanup follows in aufräumen, which
		/// OnHideItemChildren calls.
		/// </summary>
		private void zurückButton_OnClick(object Sender)
		{
			if (this.childPanel == ChildPanel.karte) {
				if (this.warteIcon != null) {
					warteIcon.StopAnimation();
					this.panelInhalt.Controls.Remove(this.warteIcon);
					warteIcon.Dispose();
					warteIcon = null;
				Application.DoEvents();
				}
				this.kartePictureBox.Visible = false;
			}
			
			/* zurück zum Parent */
			this.panelInhalt.ShowParent();
		}

		/// <summary>
		/// The button's Tag is the hidden item added right after it; after it is scrolled into
		/// view, ShowChildren opens it, which leads to the karte branch of
		/// panelInhalt_OnBeforeShowItemChildren.
		/// </summary>
		private void karteButton_OnClick(object Sender)
		{
			SensePanelButtonItem button = (SensePanelButtonItem)Sender;
			SensePanelMoreItem more = (SensePanelMoreItem)button.Tag;
			this.panelInhalt.ScrollIntoView(more);
			this.panelInhalt.ShowChildren();
		}
		
		/// <summary>
		/// Same as karteButton_OnClick, but leads to the kontakt branch.
		/// </summary>
		private void kontaktButton_OnClick(object Sender)
		{
			SensePanelButtonItem button = (SensePanelButtonItem)Sender;
			SensePanelMoreItem more = (SensePanelMoreItem)button.Tag;
			this.panelInhalt.ScrollIntoView(more);
			this.panelInhalt.ShowChildren();
		}
		
		/// <summary>
		/// Adds to workItem.Children, so it may only be called while workItem is the hidden contact
		/// item.
		/// </summary>
		private void neuerAktionButton(String text, AktionTyp aktion)
		{
			SensePanelButtonItem zeile = new SensePanelButtonItem();
			zeile.LabelText = "";
			zeile.Text = text;
			zeile.ShowSeparator = false;
			zeile.Height = berechneDPI(75);
			zeile.OnClick += new SensePanelButtonItem.ClickEventHandler(this.aktionButtonLos_OnClick);
			zeile.Tag = aktion;
			this.workItem.Children.Add(zeile);
		}
		
		/// <summary>
		/// Exactly one branch matches, because each button carries a single AktionTyp value in its
		/// Tag.
		/// </summary>
		private void aktionButtonLos_OnClick(object Sender)
		{
			/* Aktion des hierhin gesprungenen Buttons */
			SensePanelButtonItem button = (SensePanelButtonItem)Sender;
			AktionTyp aktion = (AktionTyp)button.Tag;
			
			/* In Zwischenablage kopieren */
			if (aktion == AktionTyp.zwischenablage) {
				// Uses the same text as the detail view, with line breaks turned into CRLF for the
				// clipboard.
				String text = this.getPrimaryText(workEintrag) + "\n" + this.getSecondaryText(workEintrag);
				text = text.Replace("\n", "\r\n");
				Clipboard.SetDataObject(text);
				SenseMessageBox.Show(Txt.S(57, "Der Eintrag wurde in die Zwischenablage kopiert."), Txt.S(7, "Hinweis"), SenseMessageBoxButtons.OK);
			}
			
			/* Telefon-Festnetz */
			if (aktion == AktionTyp.anrufenTel) {
				// Asks for confirmation before dialing and dials the raw stored number, not the
				// formatted one.
				DialogResult res = SenseMessageBox.Show(Txt.S(59, "Soll die gewählte Telefonnummer angerufen werden?\n") + workEintrag.telefon, Txt.S(58, "Frage"), SenseMessageBoxButtons.YesNo);
				if (res == DialogResult.Yes) {
					Phone phone = new Phone();
					phone.Talk(workEintrag.telefon);
				}
			}
			
			/* Telefon-Mobile */
			if (aktion == AktionTyp.anrufenMobile) {
				DialogResult res = SenseMessageBox.Show(Txt.S(60, "Soll die gewählte Mobiltelefonnummer angerufen werden?\n") + workEintrag.mobile, Txt.S(58, "Frage"), SenseMessageBoxButtons.YesNo);
				if (res == DialogResult.Yes) {
					Phone phone = new Phone();
					phone.Talk(workEintrag.mobile);
				}
			}

			/* SMS */
			if (aktion == AktionTyp.sms) {
				// Starts the messaging program with the SMS service and the mobile number; quotes
				// are stripped from the number so it cannot break the quoted argument.
				String pfad = @"\Windows\tmail.exe";
				Process.Start(pfad, @"-service ""SMS"" -to """ + FormMain.ohneAnführungszeichen(workEintrag.mobile) + @""" -body """" ");
			}
			
			/* Email */
			if (aktion == AktionTyp.email) {
				OutlookSession outs = new OutlookSession();
				// One entry per mail account plus a heading at index 0; for two accounts, the
				// array holds 3 items.
				int mlen = outs.EmailAccounts.Count + 1;
				SenseMenu menu = new SenseMenu();
				SenseAPIs.SenseMenu.MenuItem[] mitems= new SenseAPIs.SenseMenu.MenuItem[mlen];
				mitems[0] = new SenseMenu.MenuItem("0", Txt.S(61, "Bitte den Mailaccount wählen:"), false, true);
				int i = 1;
				foreach (EmailAccount emAc in outs.EmailAccounts) {
					// The ActiveSync account is listed as "Outlook-E-Mail", and that text is later
					// passed as the service name to the mail program.
					if (emAc.Name == "ActiveSync")
						mitems[i] = new SenseMenu.MenuItem("Outlook-E-Mail", "Outlook-E-Mail", true, true);
					else
						mitems[i] = new SenseMenu.MenuItem(emAc.Name, emAc.Name, true, true);
					i++;
				}
				// The session is only needed to list the accounts, so it is disposed before the
				// menu appears.
				outs.Dispose();
				menu.OnClick += new SenseMenu.ClickEventHandler(this.menüEMail_OnClick);
				menu.Show(mitems);
			}
			
			/* Website anzeigen */
			if (aktion == AktionTyp.website) {
				// Only http and https addresses are opened; anything else does nothing, with no
				// message.
				if (FormMain.istWebAdresse(this.workEintrag.website))
					Process.Start(this.workEintrag.website, "");
			}

			/* HTML-Resultat im Webbrowser öffnen */
			if (aktion == AktionTyp.öffnen) {
				if (FormMain.istWebAdresse(this.workEintrag.url))
					Process.Start(this.workEintrag.url, "");
			}
		}
		
		private static bool istWebAdresse(String adresse)
		{
			if (adresse == null || adresse == "")
				return false;
			try {
				Uri uri = new Uri(adresse);
				String schema = uri.Scheme.ToLower();
				return schema == "http" || schema == "https";
			} catch (UriFormatException) {
				return false;
			}
		}
		
		/// <summary>
		/// The chosen menu text becomes the service argument of the mail program, together with the
		/// entry's e-mail address.
		/// </summary>
		private void menüEMail_OnClick(String MenuItem)
		{
			String pfad = @"\Windows\tmail.exe";
			Process.Start(pfad, @"-service """ + FormMain.ohneAnführungszeichen(MenuItem) + @""" -to """ + FormMain.ohneAnführungszeichen(workEintrag.email) + @""" -body """" ");
		}
		
		/// <summary>
		/// Removes double quotes so a value cannot end the quoted command-line argument it is put
		/// into; null is returned as it is.
		/// </summary>
		private static String ohneAnführungszeichen(String wert)
		{
			if (wert == null)
				return wert;
			return wert.Replace("\"", "");
		}
		
		/// <summary>
		/// For example, name X, first name Y and maiden name Z give "X, Y (-Z)".
		/// </summary>
		private String getPrimaryText(TelBuchEintrag eintrag)
		{
			String text = eintrag.name;
			if (eintrag.vorname != "")
				text += ", " + eintrag.vorname;
			if (eintrag.frauenname != "")
				text += " (-" + eintrag.frauenname + ")";
			return text;
		}
		
		private String getSecondaryText(TelBuchEintrag eintrag)
		{
			String text = "";
			this.labelhöhe = 2;

			if (eintrag.subname != "") {
				text += eintrag.subname + "\n";
				this.labelhöhe++;
			}
			if (eintrag.strasse != "") {
				if (eintrag.hausnr != "") {
					text += eintrag.strasse + " " + eintrag.hausnr + "\n";
				} else
					text += eintrag.strasse + "\n";
				this.labelhöhe++;
			}
			// A PO box without its own town is printed inline after the street; one with a town
			// gets its own block further down.
			if (eintrag.postfach != "" && eintrag.postfachOrt == "") {
				text += eintrag.postfach + "\n";
				this.labelhöhe++;
			}
			if (eintrag.ort != "") {
				if (eintrag.kanton != "") {
					text += eintrag.plz + " " + eintrag.ort + " " + eintrag.kanton + "\n";
				} else
					text += eintrag.plz + " " + eintrag.ort + "\n";
				this.labelhöhe++;
			}
			if (eintrag.postfach != "" && eintrag.postfachOrt != "") {
				text += "\n" + eintrag.postfach + "\n" + eintrag.postfachPlz + " " + eintrag.postfachOrt + "\n";
				// Three lines: a blank line, the box, and the box's postcode and town.
				this.labelhöhe += 3;
			}
			text += "\n";
			this.labelhöhe++;
			
			bool tätigkeit = false;
			bool rubriken = false;
			String nopromoprefix = "\n";
			// The " *" marker is added to the phone, mobile, fax and e-mail lines, but not to the
			// website line.
			if (eintrag.nopromo != "") nopromoprefix = " *\n";
			if (eintrag.telefon != "") {
				text += Txt.S(21, "Tel:") + " " + this.getTelefon(eintrag.telefon) + nopromoprefix;
				tätigkeit = true;
				this.labelhöhe++;
			}
			if (eintrag.mobile != "") {
				text += Txt.S(22, "Mobile:") + " " + this.getTelefon(eintrag.mobile) + nopromoprefix;
				tätigkeit = true;
				this.labelhöhe++;
			}
			if (eintrag.fax != "") {
				text += Txt.S(23, "Fax:") + " " + this.getTelefon(eintrag.fax) + nopromoprefix;
				tätigkeit = true;
				this.labelhöhe++;
			}
			if (eintrag.email != "") {
				text += Txt.S(24, "E-Mail:") + " " + eintrag.email + nopromoprefix;
				tätigkeit = true;
				this.labelhöhe++;
			}
			if (eintrag.website != "") {
				text += Txt.S(25, "Web:") + " " + eintrag.website + "\n";
				tätigkeit = true;
				this.labelhöhe++;
			}

			// The blank separator line is added only when at least one contact line was written.
			if (tätigkeit) {
				text += "\n";
				this.labelhöhe++;
			}

			// The occupation is labelled by entry type; any type other than Person or Organisation
			// leaves it out.
			if (eintrag.beruf != "") {
				if (eintrag.typ == "Person") {
					text += Txt.S(26, "Beruf:") + " " + eintrag.beruf + "\n";
					rubriken = true;
					this.labelhöhe++;
				}
				if (eintrag.typ == "Organisation") {
					text += Txt.S(27, "Organisation:") + " " + eintrag.beruf + "\n";
					rubriken = true;
					this.labelhöhe++;
				}
			}
			if (eintrag.rubrik != "") {
				text += Txt.S(28, "Rubrik:") + " " + eintrag.rubrik + "\n";
				rubriken = true;
				this.labelhöhe++;
			}
			if (rubriken) {
				text += "\n";
				this.labelhöhe++;
			}

			if (eintrag.copyright != "") {
				text += Txt.S(29, "Copyright:") + " " + eintrag.copyright + "\n";
				this.labelhöhe++;
			}
			
			return text;
		}
		
		/// <summary>
		/// "+41311234567" becomes "0311234567" and then "031 / 123 45 67"; "0800123456" becomes
		/// "0800 123 456"; any number whose length is not 10 stays as it is.
		/// </summary>
		private String getTelefon(String telefon)
		{
			if (telefon.StartsWith("+41"))
				telefon = "0" + telefon.Substring(3);
			if (telefon.Length == 10) {
				if (telefon.StartsWith("0800")) {
					telefon = telefon.Substring(0, 4) + " " + telefon.Substring(4, 3) + " " + telefon.Substring(7, 3);
				} else	//Festnetz
					telefon = telefon.Substring(0, 3) + " / " + telefon.Substring(3, 3) + " " + telefon.Substring(6, 2) + " " + telefon.Substring(8, 2);
			}			
			return telefon;
		}
		
		/// <summary>
		/// Every closing of a child list goes through aufräumen with the closed item as sender.
		/// </summary>
		private void panelInhalt_OnHideItemChildren(SenseListControl.ISenseListItem Sender)
		{
			this.aufräumen(Sender);
		}
		
		/// <summary>
		/// Steps childPanel back exactly one level and frees whatever that level created; the
		/// children of workItem are cleared first in every case.
		/// </summary>
		private void aufräumen(SenseListControl.ISenseListItem Sender)
		{
			if (this.workItem != null) {
				this.workItem.Children.Clear();
			}

			//Karteansicht aufgelöst
			if (this.childPanel == ChildPanel.karte) {
				// Leaving the map view aborts a running download, ignoring errors from the abort,
				// disposes the picture box and cached bitmap, and restores the saved panning
				// threshold.
				this.childPanel = ChildPanel.detail;
				
				if (this.karteLadeThread != null) {
					try {
						this.karteLadeThread.Abort();
					} catch {}
					this.karteLadeThread = null;
				}
				this.panelInhalt.Controls.Remove(this.kartePictureBox);
				this.kartePictureBox.Dispose();
				this.kartePictureBox = null;

				if (this.kartenBildCache != null) {
					this.kartenBildCache.Dispose();
					this.kartenBildCache = null;
				}

				this.panelInhalt.MinimumMovement = saveMinimumMovement;
				return;
			}
			
			//Kontaktansicht aufgelöst
			if (this.childPanel == ChildPanel.kontakt) {
				// Leaving the contact list needs only the state change, since Children.Clear above
				// has already removed the buttons.
				this.childPanel = ChildPanel.detail;
				return;
			}
			
			//Detailansicht aufgelöst
			if (this.childPanel == ChildPanel.detail) {
				// Leaving the detail view returns to the result list and drops workItem.
				this.childPanel = ChildPanel.keines;
				this.workItem = null;
				if (Sender != null) {
					SensePanelMoreItem more = (SensePanelMoreItem)Sender;
					/* ? bei Suchmaske markierter Eintrag aufheben. */
					more.Enabled = false;
					more.Enabled = true;
				}
				return;
			}
		}
		
		/// <summary>
		/// Returns the response body with namespaces stripped, or "" after any failure, once the
		/// error message has been shown.
		/// </summary>
		private String getHTTPrequest(String werWas, String wo)
		{
			// Both input fields are percent-escaped, so spaces and umlauts are safe inside the
			// query.
			String url = "http://tel.norronex/api/?was="+Uri.EscapeDataString(werWas)+"&wo="+Uri.EscapeDataString(wo)+"&maxnum="+FormMain.maxnum+"&key="+FormMain.searchKey;
			String result;
			try {
				HttpWebRequest WebRq=(HttpWebRequest)WebRequest.Create(url);
				WebRq.Timeout = 10000;
				WebRq.UserAgent = FormMain.userAgent;
				// The language code comes from the language file, with "de-ch" as its default
				// text.
				WebRq.Headers.Add("Accept-Language", Txt.S(6, "de-ch"));
				String txtHtml;
				using (HttpWebResponse WebRes=(HttpWebResponse)WebRq.GetResponse()) {
					Stream ResponseStream=WebRes.GetResponseStream();
					// The body is decoded with the device's default code page.
					StreamReader SReader=new StreamReader(ResponseStream, Encoding.Default);
					txtHtml=SReader.ReadToEnd();
					SReader.Close();
					ResponseStream.Close();
				}

				// Renaming xmlns removes the default namespace, and the prefix removals turn tags
				// such as <tel:phone> into <phone>, so plain XPath names like "phone" match.
				txtHtml=txtHtml.Replace("xmlns=\"","dummy=\"");
				txtHtml=txtHtml.Replace("<openSearch:","<");
				txtHtml=txtHtml.Replace("</openSearch:","</");
				txtHtml=txtHtml.Replace("<tel:","<");
				txtHtml=txtHtml.Replace("</tel:","</");
				result = txtHtml;
			} catch {
				SenseMessageBox.Show(Txt.S(15, "Es konnte keine Verbindung mit dem Internet hergestellt werden."), Txt.S(14, "Fehler"), SenseMessageBoxButtons.OK);
				result = "";
			}
			
			return result;
		}
		
		/// <summary>
		/// A missing tag gives ""; found text is percent-decoded, so "%20" becomes a space.
		/// </summary>
		private static String getXmlTag(XmlNode xml, String tag)
		{
			XmlNode xn = xml.SelectSingleNode(tag);
			if (xn == null) {
				return "";
			}
			return Uri.UnescapeDataString(xn.InnerText);
		}
		
		/// <summary>
		/// Each value is prefixed with ", ", and Substring(2) drops the first separator; values A
		/// and B give ", A, B" and then "A, B", and no matches give "".
		/// </summary>
		private static String getExtraTagListe(XmlNode xml, String tag)
		{
			String result = "";
			XmlNodeList xnlist = xml.SelectNodes(tag);
			foreach (XmlNode ze in xnlist) {
				result += ", " + Uri.UnescapeDataString(ze.InnerText);
			}
			if (result != "")
				result = result.Substring(2);
			return result;
		}

		/// <summary>
		/// Returns the href of the first link titled Details; a link without a title or href throws
		/// NullReferenceException, which is caught so the loop moves on to the next link.
		/// </summary>
		private static String getUrlTag(XmlNode xml)
		{
			XmlNodeList xnlist = xml.SelectNodes("link");
			foreach (XmlNode link in xnlist) {
				try {
					if (link.Attributes["title"].InnerText == "Details") {
						return link.Attributes["href"].InnerText;
					}
				} catch {}
			}
			return "";
		}
		
		/// <summary>
		/// All four fields are set to "" first, because the struct must be fully assigned before it
		/// is returned and because callers test for "".
		/// </summary>
		private static ExtraWerte getExtraTags(XmlNode xml)
		{
			ExtraWerte extras;
			extras.mobile = "";
			extras.fax = "";
			extras.email = "";
			extras.website = "";
			XmlNodeList xnlist = xml.SelectNodes("extra");
			foreach (XmlNode ze in xnlist) {
				// Only extra elements with exactly one attribute count; that attribute's value,
				// matched with exact case, picks the field, and a later element with the same
				// value overwrites an earlier one.
				if (ze.Attributes.Count == 1) {
					if (ze.Attributes[0].InnerText == "Mobile") {
						extras.mobile = ze.InnerText;
					}
					if (ze.Attributes[0].InnerText == "Fax") {
						extras.fax = ze.InnerText;
					}
					if (ze.Attributes[0].InnerText == "email") {
						extras.email = ze.InnerText;
					}
					if (ze.Attributes[0].InnerText == "website") {
						extras.website = ze.InnerText;
					}
				}
			}
			return extras;
		}

		/// <summary>
		/// Scales a value designed for 192 dpi to the device dpi; 60 becomes 30 at 96 dpi and 40 at
		/// 128 dpi, and stays 60 at 192 dpi.
		/// </summary>
		public static int berechneDPI(int wert)
		{
			if (FormMain.dpiCache == -1)
				FormMain.ermittleDpi();

			if (FormMain.dpiCache != 192) {
				wert = Convert.ToInt32((Convert.ToSingle(wert) / 192) * FormMain.dpiCache);
			}
			
			return wert;
		}

		/// <summary>
		/// Reads the horizontal dpi from a Graphics object on a 1x1 bitmap, and only while the
		/// cache still holds -1.
		/// </summary>
		private static void ermittleDpi()
		{
			if (FormMain.dpiCache == -1) {
				Bitmap bmp = new Bitmap(1, 1);
				Graphics graph = Graphics.FromImage(bmp);
				FormMain.dpiCache = graph.DpiX;
			}
		}
		
		/// <summary>
		/// Scales both parts through berechneDPI so bottom-bar buttons keep their proportions at
		/// any dpi.
		/// </summary>
		private static Size SizeDPI(int x, int y)
		{
			return new Size(
				berechneDPI(x),
				berechneDPI(y)
				);
		}
		
		private static Point PointDPI(int x, int y)
		{
			return new Point(
				berechneDPI(x),
				berechneDPI(y)
				);
		}
		
		/// <summary>
		/// Appends one line to search.log in the assembly's directory, under lockvar, so it never
		/// writes at the same time as a map download.
		/// </summary>
		private static void log(String text)
		{
			/* Log-Text anfügen */
			lock (FormMain.lockvar) {
				String path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
				System.IO.StreamWriter logfile = new System.IO.StreamWriter(path + "\\search.log", true);
				logfile.WriteLine(text);
				logfile.Close();
			}
		}



		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Assigned to the form's Menu in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer components only on an explicit Dispose, not on finalization.
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// FormMain
			//

			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(480, 696);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormMain";
			this.Text = "Norronex";
			this.Load += new System.EventHandler(this.FormMain_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
