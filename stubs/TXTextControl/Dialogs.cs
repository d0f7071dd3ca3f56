// Stands in for TX Text Control: the find, spelling and print preview dialogs of TextControl.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TXTextControl
{
    internal static class Dialogs
    {
        static Form NewDialog(string title, int height)
        {
            return new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(360, height) };
        }

        internal static void Find(TextControl tc)
        {
            using (Form f = NewDialog("Find", 70))
            {
                var text = new TextBox { Location = new Point(10, 10), Width = 240, Text = tc.Selection.Text };
                var matchCase = new CheckBox { Location = new Point(10, 40), Text = "Match case", AutoSize = true };
                var next = new Button { Location = new Point(260, 8), Text = "Find next", Width = 90 };
                next.Click += (s, e) =>
                {
                    FindOptions o = (matchCase.Checked ? FindOptions.MatchCase : FindOptions.None) | FindOptions.NoMessageBox;
                    int i = tc.Find(text.Text, tc.Selection.Start + tc.Selection.Length, o);
                    if (i < 0) i = tc.Find(text.Text, 0, o);
                    if (i < 0) { MessageBox.Show(f, "The text was not found.", "Find"); return; }
                    tc.Select(i, text.Text.Length);
                    tc.InputPosition.ScrollTo();
                };
                var close = new Button { Location = new Point(260, 38), Text = "Close", Width = 90, DialogResult = DialogResult.Cancel };
                f.AcceptButton = next;
                f.CancelButton = close;
                f.Controls.AddRange(new Control[] { text, matchCase, next, close });
                f.ShowDialog(tc.FindForm());
            }
        }

        /// <summary>
        /// The dialog lists each misspelled word with its position and takes the replacement only
        /// from what is typed into the box below the list. It offers no suggestions, while TX Text
        /// Control's spelling dialog offers the spell checker's suggestions.
        /// </summary>
        internal static void Spelling(TextControl tc)
        {
            using (Form f = NewDialog("Spelling", 230))
            {
                var words = new ListBox { Location = new Point(10, 10), Size = new Size(240, 180) };
                var change = new TextBox { Location = new Point(10, 198), Width = 240 };
                var changeButton = new Button { Location = new Point(260, 196), Text = "Change", Width = 90 };
                var close = new Button { Location = new Point(260, 10), Text = "Close", Width = 90, DialogResult = DialogResult.Cancel };
                Action fill = () => { words.Items.Clear(); foreach (MisspelledWord w in tc.MisspelledWords) words.Items.Add(w.Text + " (" + w.Start + ")"); };
                words.SelectedIndexChanged += (s, e) =>
                {
                    if (words.SelectedIndex < 0) return;
                    MisspelledWord w = tc.MisspelledWords.Cast<MisspelledWord>().ElementAt(words.SelectedIndex);
                    tc.Select(w.Start - 1, w.Length);
                    change.Text = w.Text;
                };
                changeButton.Click += (s, e) =>
                {
                    if (words.SelectedIndex < 0) return;
                    MisspelledWordCollection all = tc.MisspelledWords;
                    all.Remove(all.Cast<MisspelledWord>().ElementAt(words.SelectedIndex), change.Text);
                    fill();
                };
                fill();
                f.CancelButton = close;
                f.Controls.AddRange(new Control[] { words, change, changeButton, close });
                f.ShowDialog(tc.FindForm());
            }
        }

        /// <summary>Lays the pages out as images (page size and margins of the document, header on top, footer at the
        /// bottom) and shows them; this needs no printer.</summary>
        internal static void PrintPreview(TxDocument doc, string documentName)
        {
            // Every line is drawn as plain text in the box's default font, so bold, font sizes and
            // pictures do not show. TX Text Control's print preview shows the formatted pages.
            Func<double, int> px = v => (int)(v * (doc.PageUnit == MeasuringUnit.Inch ? 100 : 1) * 0.96);
            Func<HeaderFooterType, string> part = t => doc.Sections[1].HeadersAndFooters.GetItem(t)?.Doc.Text.TrimEnd('\n') ?? "";
            var page = new Size((int)(doc.PageSize.Width * 0.96), (int)(doc.PageSize.Height * 0.96));
            var area = Rectangle.FromLTRB(px(doc.PageMargins.Left), px(doc.PageMargins.Top), page.Width - px(doc.PageMargins.Right), page.Height - px(doc.PageMargins.Bottom));
            using (Form f = NewDialog(documentName, 600))
            {
                f.FormBorderStyle = FormBorderStyle.Sizable;
                f.ClientSize = new Size(page.Width / 2 + 40, 600);
                var pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };
                f.Controls.Add(pages);
                string[] lines = doc.Text.Split('\n');
                Font font = doc.Box.Font;
                for (int next = 0; next < lines.Length;)
                {
                    var bmp = new Bitmap(page.Width, page.Height);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        g.DrawString(part(HeaderFooterType.Header), font, Brushes.Black, area.Left, Math.Max(0, area.Top - 2 * font.Height));
                        g.DrawString(part(HeaderFooterType.Footer), font, Brushes.Black, area.Left, area.Bottom + font.Height);
                        for (float y = area.Top; next < lines.Length; next++)
                        {
                            SizeF size = g.MeasureString(lines[next].Length == 0 ? " " : lines[next], font, area.Width);
                            if (y + size.Height > area.Bottom && y > area.Top) break;
                            g.DrawString(lines[next], font, Brushes.Black, new RectangleF(area.Left, y, area.Width, size.Height));
                            y += size.Height;
                        }
                    }
                    pages.Controls.Add(new PictureBox { Image = bmp, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(page.Width / 2, page.Height / 2) });
                }
                f.ShowDialog();
                foreach (PictureBox p in pages.Controls) p.Image.Dispose();
            }
        }
    }
}
