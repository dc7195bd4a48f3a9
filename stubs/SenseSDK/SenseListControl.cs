// Stand-in for the StedySoft SenseSDK list control: a plain working list on WinForms with only the members that
// Norronex App calls. Items stack top-down; a more item opens its children as a new level in place of the one shown.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using StedySoft.SenseSDK.DrawingCE;

namespace StedySoft.SenseSDK
{
    public class SenseListControl : Panel
    {
        public interface ISenseListItem
        {
            object Tag { get; }
        }

        public delegate void BeforeShowItemChildrenHandler(ISenseListItem Sender, ref bool Cancel);
        public delegate void ShowItemChildrenHandler(ISenseListItem Sender);
        public delegate void HideItemChildrenHandler(ISenseListItem Sender);

        public event BeforeShowItemChildrenHandler OnBeforeShowItemChildren;
        public event ShowItemChildrenHandler OnShowItemChildren;
        public event HideItemChildrenHandler OnHideItemChildren;

        public bool IsMenuScrollType { get; set; }
        public bool IsSecondaryScrollType { get; set; }
        public int MinimumMovement { get; set; } = 15;

        private readonly List<SenseListItem> items = new List<SenseListItem>();
        private readonly Stack<SensePanelMoreItem> levels = new Stack<SensePanelMoreItem>();
        private SenseListItem current;
        private bool updating;

        public SenseListControl()
        {
            AutoScroll = true;
            BackColor = SenseColors.List_Background;
        }

        public void BeginUpdate()
        {
            updating = true;
        }

        public void EndUpdate()
        {
            updating = false;
            ShowLevel();
        }

        public void AddItem(SenseListItem item)
        {
            items.Add(item);
            if (!updating)
                ShowLevel();
        }

        public void Clear()
        {
            items.Clear();
            levels.Clear();
            current = null;
            ShowLevel();
        }

        public void ScrollIntoView(SenseListItem item)
        {
            current = item;
            if (Controls.Contains(item))
                ScrollControlIntoView(item);
        }

        public void ShowChildren()
        {
            SensePanelMoreItem item = current as SensePanelMoreItem;
            if (item == null)
                return;
            bool cancel = false;
            if (OnBeforeShowItemChildren != null)
                OnBeforeShowItemChildren(item, ref cancel);
            if (cancel)
                return;
            levels.Push(item);
            ShowLevel();
            if (OnShowItemChildren != null)
                OnShowItemChildren(item);
        }

        public void ShowParent()
        {
            if (levels.Count == 0)
                return;
            if (OnHideItemChildren != null)
                OnHideItemChildren(levels.Peek());
            current = levels.Pop();
            ShowLevel();
        }

        // Controls that the program adds itself (a picture, an animation) show above the items.
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!(e.Control is SenseListItem))
                e.Control.BringToFront();
        }

        private void ShowLevel()
        {
            if (IsDisposed)
                return;
            SuspendLayout();
            List<Control> own = Controls.Cast<Control>().Where(c => !(c is SenseListItem)).ToList();
            Controls.Clear();
            AutoScrollPosition = Point.Empty;
            List<SenseListItem> level = (levels.Count == 0 ? items : levels.Peek().Children).Where(i => i.Visible).ToList();
            int width = ClientSize.Width;
            if (level.Sum(i => i.Height) > ClientSize.Height)
                width -= SystemInformation.VerticalScrollBarWidth;
            int y = 0;
            foreach (SenseListItem item in level) {
                item.SetBounds(0, y, width, item.Height);
                Controls.Add(item);
                y += item.Height;
            }
            // Added again after the items, the program's own controls stay above them.
            foreach (Control control in own)
                Controls.Add(control);
            ResumeLayout();
        }
    }
}
