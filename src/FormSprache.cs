/*
 * Shows a language picker. The Load handler builds a full-size list with a heading, three language
 * buttons and an info item. Each button's Tag names a language. Clicking a button copies that
 * language's ini file over Txt.SprachDatei and then closes the form.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

using StedySoft.SenseSDK;
using StedySoft.SenseSDK.DrawingCE;

namespace Norronex_App
{
    public class FormSprache : Form
    {
        private System.ComponentModel.IContainer components;

        public FormSprache()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list is not built here. It is built in FormSprache_Load, which this method attaches
        /// to the Load event.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(192F, 192F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(480, 748);
            this.Location = new Point(0, 52);
            this.Name = "FormSprache";
            this.Text = "Norronex";
            this.Load += new EventHandler(FormSprache_Load);
            this.ResumeLayout(false);
        }

        private SenseListControl panelInhalt;

        private void FormSprache_Load(object sender, EventArgs e)
        {
            panelInhalt = new SenseListControl();
            panelInhalt.Location = new Point(0, 0);
            // The list fills the client area; AutoScroll was already enabled on the form in
            // InitializeComponent.
            panelInhalt.Size = new Size(ClientSize.Width, ClientSize.Height);
            panelInhalt.IsMenuScrollType = false;
            panelInhalt.IsSecondaryScrollType = false;
            this.Controls.Add(panelInhalt);

            panelInhalt.BeginUpdate();

            panelInhalt.AddItem(new SensePanelDividerItem("Divider01","Norronex App"));

            SensePanelButtonItem listSprachenDE = new SensePanelButtonItem();
            listSprachenDE.Text = "Deutsch";
            // Tag is the only per-button data the shared click handler reads, and it becomes part
            // of the ini file name. Adding a language needs a new button here and a matching
            // language file in the lang folder.
            listSprachenDE.Tag = "deutsch";
            listSprachenDE.ShowSeparator = false;
            listSprachenDE.OnClick += new SensePanelButtonItem.ClickEventHandler(buttonSprache_OnClick);
            panelInhalt.AddItem(listSprachenDE);

            SensePanelButtonItem listSprachenFR = new SensePanelButtonItem();
            listSprachenFR.Text = "Français";
            listSprachenFR.Tag = "francais";
            listSprachenFR.ShowSeparator = false;
            listSprachenFR.OnClick += new SensePanelButtonItem.ClickEventHandler(buttonSprache_OnClick);
            panelInhalt.AddItem(listSprachenFR);

            SensePanelButtonItem listSprachenEN = new SensePanelButtonItem();
            listSprachenEN.Text = "english";
            listSprachenEN.Tag = "english";
            listSprachenEN.ShowSeparator = false;
            listSprachenEN.OnClick += new SensePanelButtonItem.ClickEventHandler(buttonSprache_OnClick);
            panelInhalt.AddItem(listSprachenEN);

            SensePanelItem listSprachenInfo = new SensePanelItem();
            listSprachenInfo.PrimaryText = " ";
            listSprachenInfo.PrimaryTextLineHeight = SenseAPIs.SenseFont.PanelTextLineHeight.SingleLine;
            listSprachenInfo.Height = 100;
            listSprachenInfo.SecondaryText = "Norronex App - Version 1.1\nby: http://www.appmaker.example";
            listSprachenInfo.ShowSeparator = false;
            panelInhalt.AddItem(listSprachenInfo);

            panelInhalt.EndUpdate();
        }

        void buttonSprache_OnClick(object sender)
        {
            // The cast assumes the sender is one of the buttons built in FormSprache_Load, each
            // carrying a string Tag.
            String sprache = (sender as SensePanelButtonItem).Tag as String;
            // The copy source, e.g. Tag "francais" gives startupPath + "\lang\language.francais.ini".
            String quellDatei = FormMain.startupPath + "\\lang\\language." + sprache + ".ini";
            try
            {
                // With overwrite set to true, an existing target file is replaced. Any exception
                // from the copy is caught, so the form closes whether or not the copy succeeded.
                File.Copy(quellDatei, Txt.SprachDatei, true);
            }
            catch { }

            this.Close();
        }
    }
}
