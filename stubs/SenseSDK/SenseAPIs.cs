// Stand-in for the rest of the StedySoft SenseSDK that Norronex App calls: the bottom-bar button, the message box
// and the pop-up menu (both hand on to WinForms), the list colours, and the phone's on-screen keyboard (SIP).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StedySoft.SenseSDK
{
    public class SenseButtonControl : Button
    {
    }

    public enum SenseMessageBoxButtons
    {
        OK = MessageBoxButtons.OK,
        YesNo = MessageBoxButtons.YesNo
    }

    public static class SenseMessageBox
    {
        public static DialogResult Show(string text, string caption, SenseMessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, (MessageBoxButtons)buttons);
        }
    }

    // The phone's on-screen keyboard: nothing to show here.
    public static class SIP
    {
        public static void Enable(IntPtr handle)
        {
        }
    }
}

namespace StedySoft.SenseSDK.DrawingCE
{
    public static class SenseColors
    {
        public static readonly Color List_Background = Color.White;
    }

    public class SenseAPIs
    {
        public class SenseFont
        {
            public enum PanelTextLineHeight
            {
                SingleLine
            }
        }

        public class SenseMenu
        {
            public delegate void ClickEventHandler(string MenuItem);
            public event ClickEventHandler OnClick;

            public class MenuItem
            {
                public readonly string Name;
                public readonly string Text;
                public readonly bool Enabled;

                // The last flag is not used by this stand-in.
                public MenuItem(string name, string text, bool enabled, bool visible)
                {
                    Name = name;
                    Text = text;
                    Enabled = enabled;
                }
            }

            // Pops the items up; choosing one that is enabled raises OnClick with its name.
            public void Show(MenuItem[] items)
            {
                string chosen = null;
                using (Form popup = new Form()) {
                    popup.FormBorderStyle = FormBorderStyle.FixedToolWindow;
                    popup.StartPosition = FormStartPosition.CenterScreen;
                    popup.ClientSize = new Size(200, 30 * items.Length);
                    for (int i = items.Length - 1; i >= 0; i--) {
                        MenuItem item = items[i];
                        Button button = new Button { Text = item.Text, Enabled = item.Enabled, Dock = DockStyle.Top, Height = 30 };
                        button.Click += delegate { chosen = item.Name; popup.Close(); };
                        popup.Controls.Add(button);
                    }
                    popup.ShowDialog();
                }
                if (chosen != null && OnClick != null)
                    OnClick(chosen);
            }
        }
    }
}
