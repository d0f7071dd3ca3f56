// Stands in for TX Text Control: the ButtonBar (a formatting toolbar) and the RulerBar.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TXTextControl
{
    /// <summary>A formatting toolbar; setting TextControl.ButtonBar attaches it to that editor.</summary>
    public class ButtonBar : Control
    {
        readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
        readonly ToolStripComboBox fontName = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
        readonly ToolStripComboBox fontSize = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 50 };
        readonly ToolStripButton bold = new ToolStripButton("B") { Font = new Font("Arial", 9, FontStyle.Bold) };
        readonly ToolStripButton italic = new ToolStripButton("I") { Font = new Font("Arial", 9, FontStyle.Italic) };
        readonly ToolStripButton underline = new ToolStripButton("U") { Font = new Font("Arial", 9, FontStyle.Underline) };
        readonly ToolStripButton bullets = new ToolStripButton("•");
        readonly ToolStripButton numbers = new ToolStripButton("1.");
        TextControl textControl;
        bool updating, pending;

        public ButtonBar()
        {
            fontName.Items.AddRange(new object[] { "Arial", "Calibri", "Courier New", "Tahoma", "Times New Roman", "Verdana" });
            foreach (int size in new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24 }) fontSize.Items.Add(size.ToString());
            strip.Items.AddRange(new ToolStripItem[] { fontName, fontSize, new ToolStripSeparator(), bold, italic, underline, new ToolStripSeparator(), bullets, numbers });
            fontName.SelectedIndexChanged += (s, e) => Change(sel => sel.FontName = (string)fontName.SelectedItem);
            fontSize.SelectedIndexChanged += (s, e) => Change(sel => sel.FontSize = int.Parse((string)fontSize.SelectedItem) * 20);
            bold.Click += (s, e) => Change(sel => sel.Bold = !sel.Bold);
            italic.Click += (s, e) => Change(sel => sel.Italic = !sel.Italic);
            underline.Click += (s, e) => Change(sel => sel.Underline = sel.Underline == FontUnderlineStyle.Underline ? FontUnderlineStyle.Normal : FontUnderlineStyle.Underline);
            bullets.Click += (s, e) => Change(sel => sel.ListFormat.Type = sel.ListFormat.Type == ListType.Bulleted ? ListType.None : ListType.Bulleted);
            numbers.Click += (s, e) => Change(sel => sel.ListFormat.Type = sel.ListFormat.Type == ListType.Numbered ? ListType.None : ListType.Numbered);
            Controls.Add(strip);
            DisplayColors = new DisplayColors(ApplyColors);
        }

        /// <summary>Colours the bar paints with.</summary>
        public DisplayColors DisplayColors { get; }

        internal void Attach(TextControl control)
        {
            if (textControl != null) textControl.SelectionChanged -= OnSelectionChanged;
            textControl = control;
            if (textControl != null) { textControl.SelectionChanged += OnSelectionChanged; ShowFormatting(); }
        }

        void Change(Action<Selection> change)
        {
            if (updating || textControl == null) return;
            change(textControl.Selection);
            ShowFormatting();
            textControl.Focus();
        }

        /// <summary>Shows the formatting once the editor is idle, not for each step of a programmatic change.</summary>
        void OnSelectionChanged(object sender, EventArgs e)
        {
            if (pending) return;
            if (!IsHandleCreated) { ShowFormatting(); return; }
            pending = true;
            BeginInvoke((Action)(() => { pending = false; if (textControl != null) ShowFormatting(); }));
        }

        /// <summary>Shows the formatting at the caret.</summary>
        void ShowFormatting()
        {
            Selection sel = textControl.Selection;
            updating = true;
            if (sel.FontName != null && !fontName.Items.Contains(sel.FontName)) fontName.Items.Add(sel.FontName);
            fontName.SelectedItem = sel.FontName;
            string size = (sel.FontSize / 20).ToString();
            fontSize.SelectedItem = fontSize.Items.Contains(size) ? size : null;
            bold.Checked = sel.Bold;
            italic.Checked = sel.Italic;
            underline.Checked = sel.Underline == FontUnderlineStyle.Underline;
            bullets.Checked = sel.ListFormat.Type == ListType.Bulleted;
            numbers.Checked = sel.ListFormat.Type == ListType.Numbered;
            updating = false;
        }

        /// <summary>
        /// Only BackColor, ForeColor and ComboBoxBackColor are used here, so the three button
        /// gradient colours and GradientBackColor are stored but never painted in this stub,
        /// whereas TX Text Control's ButtonBar paints its buttons with them.
        /// </summary>
        void ApplyColors()
        {
            strip.BackColor = DisplayColors.BackColor.IsEmpty ? BackColor : DisplayColors.BackColor;
            strip.ForeColor = DisplayColors.ForeColor.IsEmpty ? ForeColor : DisplayColors.ForeColor;
            if (!DisplayColors.ComboBoxBackColor.IsEmpty) fontName.BackColor = fontSize.BackColor = DisplayColors.ComboBoxBackColor;
        }

        protected override void OnBackColorChanged(EventArgs e) { base.OnBackColorChanged(e); ApplyColors(); }

        protected override void OnForeColorChanged(EventArgs e) { base.OnForeColorChanged(e); ApplyColors(); }
    }

    /// <summary>The colour set of a ButtonBar; each change repaints the bar.</summary>
    public class DisplayColors
    {
        readonly Action changed;
        Color backColor, buttonBackColorBottom, buttonBackColorMiddle, buttonBackColorTop, comboBoxBackColor, foreColor, gradientBackColor;

        internal DisplayColors(Action changed) { this.changed = changed; }

        Color Set(ref Color field, Color value) { field = value; changed(); return value; }

        public Color BackColor { get => backColor; set => Set(ref backColor, value); }
        public Color ButtonBackColorBottom { get => buttonBackColorBottom; set => Set(ref buttonBackColorBottom, value); }
        public Color ButtonBackColorMiddle { get => buttonBackColorMiddle; set => Set(ref buttonBackColorMiddle, value); }
        public Color ButtonBackColorTop { get => buttonBackColorTop; set => Set(ref buttonBackColorTop, value); }
        public Color ComboBoxBackColor { get => comboBoxBackColor; set => Set(ref comboBoxBackColor, value); }
        public Color ForeColor { get => foreColor; set => Set(ref foreColor, value); }
        public Color GradientBackColor { get => gradientBackColor; set => Set(ref gradientBackColor, value); }
    }

    /// <summary>A horizontal ruler in inches from the text's left edge.</summary>
    public class RulerBar : Control
    {
        public RulerBar() { DoubleBuffered = true; }

        /// <summary>
        /// This stub draws only inch ticks from the control's left edge and takes no mouse input,
        /// unlike TX Text Control's RulerBar, which shows the attached editor's indents and tab
        /// stops and lets the user drag them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float step = e.Graphics.DpiX / 8;
            using (var pen = new Pen(ForeColor))
            using (var brush = new SolidBrush(ForeColor))
                for (int i = 0; i * step < Width; i++)
                {
                    int h = i % 8 == 0 ? Height / 2 : i % 4 == 0 ? Height / 3 : Height / 5;
                    e.Graphics.DrawLine(pen, i * step, Height - h, i * step, Height);
                    if (i % 8 == 0 && i > 0) e.Graphics.DrawString((i / 8).ToString(), Font, brush, i * step + 2, 0);
                }
        }
    }
}
