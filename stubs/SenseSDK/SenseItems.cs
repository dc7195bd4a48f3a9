// Stand-in for the StedySoft SenseSDK list items: plain WinForms controls that the stand-in list stacks top-down,
// with only the members that Norronex App calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using StedySoft.SenseSDK.DrawingCE;

namespace StedySoft.SenseSDK
{
    public enum SenseTexboxLayoutStyle
    {
        Horizontal
    }

    public abstract class SenseListItem : Control, SenseListControl.ISenseListItem
    {
        protected SenseListItem()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = SenseColors.List_Background;
        }

        // An item with Visible false takes no room in the list.
        public new bool Visible { get; set; } = true;
        public bool ShowSeparator { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (ShowSeparator)
                e.Graphics.DrawLine(Pens.LightGray, 0, Height - 1, Width, Height - 1);
        }
    }

    public class SensePanelDividerItem : SenseListItem
    {
        public SensePanelDividerItem(string name, string text)
        {
            Name = name;
            Text = text;
            Height = 19;
            BackColor = Color.DimGray;
            Font = new Font(Font, FontStyle.Bold);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawString(Text, Font, Brushes.White, 4, 3);
        }
    }

    public class SensePanelItem : SenseListItem
    {
        public string PrimaryText { get; set; } = "";
        public string SecondaryText { get; set; } = "";
        public SenseAPIs.SenseFont.PanelTextLineHeight PrimaryTextLineHeight { get; set; }
        public bool ButtonAnimation { get; set; }

        public SensePanelItem()
        {
            Font = new Font(FontFamily.GenericSansSerif, 7f);
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 40); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Font bold = new Font(Font.FontFamily, 8f, FontStyle.Bold)) {
                e.Graphics.DrawString(PrimaryText, bold, Brushes.Black, 4, 2);
                e.Graphics.DrawString(SecondaryText, Font, Brushes.DimGray, 4, 4 + bold.Height);
            }
        }
    }

    public class SensePanelMoreItem : SensePanelItem
    {
        public SensePanelMoreItem()
        {
        }

        public SensePanelMoreItem(string name)
        {
            Name = name;
        }

        public List<SenseListItem> Children { get; } = new List<SenseListItem>();

        // A click opens the item's children in the list.
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            SenseListControl list = Parent as SenseListControl;
            if (list != null) {
                list.ScrollIntoView(this);
                list.ShowChildren();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(">", Font, Brushes.Gray, Width - 14, (Height - Font.Height) / 2);
        }
    }

    public class SensePanelButtonItem : SenseListItem
    {
        public delegate void ClickEventHandler(object Sender);
        public new event ClickEventHandler OnClick;

        public string LabelText { get; set; } = "";

        public SensePanelButtonItem()
        {
            Click += delegate { if (OnClick != null) OnClick(this); };
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 38); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle button = new Rectangle(6, 5, Width - 12, Height - 10);
            ControlPaint.DrawButton(e.Graphics, button, ButtonState.Normal);
            using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                e.Graphics.DrawString(Text, Font, Brushes.Black, button, centre);
        }
    }

    public class SensePanelTextboxItem : SenseListItem
    {
        private readonly TextBox box = new TextBox();

        public SensePanelTextboxItem()
        {
            Controls.Add(box);
        }

        public string LabelText { get; set; } = "";
        public int LabelWidth { get; set; }
        public SenseTexboxLayoutStyle LayoutSytle { get; set; }

        // What the user typed.
        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 30); }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            box.SetBounds(LabelWidth, (Height - box.Height) / 2, Width - LabelWidth - 4, box.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(LabelText, Font, Brushes.Black, 4, (Height - Font.Height) / 2);
        }
    }

    public class SensePanelTrackbarItem : SenseListItem
    {
        public delegate void ValueEventHandler(object Sender, int Value);
        public event ValueEventHandler OnValueChanged;

        private readonly TrackBar bar = new TrackBar { Minimum = 0, Maximum = 100, TickStyle = TickStyle.None };

        public SensePanelTrackbarItem()
        {
            Controls.Add(bar);
            bar.ValueChanged += delegate { if (OnValueChanged != null) OnValueChanged(this, bar.Value); };
        }

        public int Value
        {
            get { return bar.Value; }
            set { bar.Value = value; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 64); }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            bar.SetBounds(4, 18, Width - 8, Height - 18);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(Text, Font, Brushes.Black, 4, 2);
        }
    }
}
