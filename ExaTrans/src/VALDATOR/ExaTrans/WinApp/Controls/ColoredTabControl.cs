using System.Drawing;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Controls
{
    /// <summary>
    /// A tab control that paints its tab headers in its own BackColor and ForeColor, so the theme
    /// reaches the headers; the selected header is drawn lighter (darker on a light theme).
    /// </summary>
    public class ColoredTabControl : TabControl
    {
        public ColoredTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;
            bool selected = e.Index == SelectedIndex;
            Color back = selected ? (BackColor.GetBrightness() < 0.5f ? ControlPaint.Light(BackColor) : ControlPaint.Dark(BackColor, 0.05f)) : BackColor;
            using (var brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, e.Font ?? Font, e.Bounds, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            base.OnDrawItem(e);
        }
    }
}
