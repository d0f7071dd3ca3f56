using System;
using System.Linq;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// A combo box whose drop-down is a checked list of its Items. The text shows the checked
    /// items joined by ValueSeparator; DropDownClosed is raised when the checked list closes, so
    /// handlers see the final choice.
    /// </summary>
    public class CheckedComboBox : ComboBox
    {
        private readonly CheckedListBox list = new CheckedListBox { BorderStyle = BorderStyle.None, IntegralHeight = false };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = false };
        private bool raisingClosed;

        public CheckedComboBox()
        {
            var host = new ToolStripControlHost(list) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false };
            dropDown.Items.Add(host);
            list.ItemCheck += (s, e) => BeginInvokeIfCreated(UpdateText);
            dropDown.Closed += (s, e) =>
            {
                UpdateText();
                raisingClosed = true;
                try { base.OnDropDownClosed(EventArgs.Empty); }
                finally { raisingClosed = false; }
            };
        }

        public string ValueSeparator { get; set; } = ", ";

        public bool CheckOnClick
        {
            get => list.CheckOnClick;
            set => list.CheckOnClick = value;
        }

        /// <summary>
        /// The checked entries of Items.
        /// </summary>
        public CheckedListBox.CheckedItemCollection CheckedItems
        {
            get
            {
                SyncList();
                return list.CheckedItems;
            }
        }

        public void SetItemChecked(int index, bool isChecked)
        {
            SyncList();
            list.SetItemChecked(index, isChecked);
            UpdateText();
        }

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            SyncList();
            int rows = Math.Max(1, Math.Min(list.Items.Count, 12));
            var size = new System.Drawing.Size(Math.Max(Width, DropDownWidth), rows * list.ItemHeight + 4);
            list.Size = size;
            dropDown.Items[0].Size = size;
            dropDown.Size = size;
            BeginInvokeIfCreated(() =>
            {
                DroppedDown = false;
                dropDown.Show(this, 0, Height);
                list.Focus();
            });
        }

        /// <summary>
        /// The native list's own close is not passed on; only the checked list's close is.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            if (raisingClosed)
                base.OnDropDownClosed(e);
        }

        /// <summary>
        /// Rebuilds the checked list when Items changed; checks survive only while Items are the
        /// same objects in the same order.
        /// </summary>
        private void SyncList()
        {
            var items = Items.Cast<object>().ToArray();
            if (items.SequenceEqual(list.Items.Cast<object>()))
                return;
            list.Items.Clear();
            list.DisplayMember = DisplayMember;
            list.Items.AddRange(items);
        }

        private void UpdateText()
        {
            Text = string.Join(ValueSeparator, list.CheckedItems.Cast<object>().Select(GetItemText));
        }

        private void BeginInvokeIfCreated(Action action)
        {
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }
    }
}
