// Stands in for TX Text Control: the document model shared by TextControl, ServerTextControl and headers/footers, kept in a RichTextBox.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using TXTextControl.Proofing;

namespace TXTextControl
{
    /// <summary>One document: its text and formatting live in a RichTextBox (shown by TextControl, hidden otherwise).</summary>
    internal class TxDocument
    {
        internal const int TwipsPerPixel = 15;
        const string Magic = "TXSTUB-IUF1";
        static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        internal readonly RichTextBox Box = new EditorBox { DetectUrls = false, HideSelection = false };
        internal readonly SectionCollection Sections;
        internal CultureInfo Culture;
        internal PageMargins PageMargins = new PageMargins { Left = 78.75, Right = 78.75, Top = 78.75, Bottom = 78.75 };
        internal PageSize PageSize = new PageSize();
        internal MeasuringUnit PageUnit;

        // Undo history of its own (not the RichTextBox's): each step is the document before and after one change.
        int actionDepth;
        UndoState action;
        readonly Stack<UndoState[]> undoSteps = new Stack<UndoState[]>(), redoSteps = new Stack<UndoState[]>();

        class UndoState { internal string Rtf; internal int Start, Length; }

        internal TxDocument(bool withSections)
        {
            ((EditorBox)Box).Doc = this;
            if (withSections) Sections = new SectionCollection();
        }

        /// <summary>Runs a programmatic change as one step of Undo; a read-only (ReadAndSelect) document still takes it.</summary>
        internal void Edit(Action change)
        {
            bool ro = Box.ReadOnly;
            Box.ReadOnly = false;
            BeginUndoAction();
            try { change(); } finally { Box.ReadOnly = ro; EndUndoAction(); }
        }

        internal string Text => Box.Text;

        // Mono's RichTextBox reads a document's closing paragraph mark as one more empty line (and writes one on
        // every save), so a load there drops that mark and a save/load round trip keeps the text as it was.
        static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        static string LoadableRtf(string rtf)
        {
            rtf = FieldsAsText(rtf);
            return OnMono ? Regex.Replace(rtf, @"\\par\s*\}\s*$", "}") : rtf;
        }

        /// <summary>
        /// RTF fields ({\field{\*\fldinst ...}{\fldrslt ...}}) become plain text, as the RichTextBox drops them:
        /// a MERGEFIELD becomes «Name», which MailMerge fills; any other field keeps its shown result.
        /// </summary>
        static string FieldsAsText(string rtf)
        {
            int at;
            while ((at = rtf.IndexOf(@"{\field", StringComparison.Ordinal)) >= 0)
            {
                int end = GroupEnd(rtf, at);
                string field = rtf.Substring(at, end - at);
                int inst = field.IndexOf(@"\fldinst", StringComparison.Ordinal), result = field.IndexOf(@"{\fldrslt", StringComparison.Ordinal);
                string instText = inst < 0 ? "" : Regex.Replace(field.Substring(inst + 8, (result > inst ? result : field.Length) - inst - 8), @"\\[a-z]+-?\d* ?|[{}]", "");
                Match merge = Regex.Match(instText, @"MERGEFIELD\s+""?([^""\s\\]+)");
                int shown = result + (result >= 0 && field.Length > result + 9 && field[result + 9] == ' ' ? 10 : 9);
                string text = merge.Success ? @"\'ab" + merge.Groups[1].Value + @"\'bb"
                    : result < 0 ? "" : field.Substring(shown, GroupEnd(field, result) - 1 - shown);
                rtf = rtf.Substring(0, at) + text + rtf.Substring(end);
            }
            return rtf;
        }

        /// <summary>The index after the brace that closes the group opened at start.</summary>
        static int GroupEnd(string rtf, int start)
        {
            int depth = 0;
            for (int i = start; i < rtf.Length; i++)
            {
                if (rtf[i] == '\\') { i++; continue; }
                if (rtf[i] == '{') depth++;
                else if (rtf[i] == '}' && --depth == 0) return i + 1;
            }
            return rtf.Length;
        }

        internal void SetRtf(string rtf, bool selection) => Edit(() => { if (selection) Box.SelectedRtf = LoadableRtf(rtf); else Box.Rtf = LoadableRtf(rtf); });

        internal void Select(int start, int length)
        {
            if (start < 0 || length < 0) throw new ArgumentOutOfRangeException(start < 0 ? "start" : "length");
            Box.Select(Math.Min(start, Box.TextLength), length);
        }

        // ---- loading and saving --------------------------------------------------------------

        /// <summary>Loads a string into the whole document or over the current selection.</summary>
        internal void Load(string data, StringStreamType type, bool selection)
        {
            data = data ?? string.Empty;
            Edit(() =>
            {
                if (type == StringStreamType.RichTextFormat) SetRtf(data, selection);
                else
                {
                    // An HTML string keeps only its text here: tags, styles and pictures are
                    // dropped, while TX Text Control imports the formatting as well. Saving HTML
                    // likewise writes one unformatted p element per line of text.
                    string text = type == StringStreamType.HTMLFormat ? HtmlToText(data) : data.Replace("\r\n", "\n");
                    if (selection) Box.SelectedText = text; else Box.Text = text;
                }
            });
        }

        internal string Save(StringStreamType type)
        {
            switch (type)
            {
                case StringStreamType.RichTextFormat: return Box.Rtf;
                case StringStreamType.HTMLFormat: return TextToHtml(Box.Text);
                default: return Box.Text;
            }
        }

        internal void Load(byte[] data, BinaryStreamType type)
        {
            // A WordprocessingML document loads here as the plain text of its paragraphs, and its
            // formatting, headers and footers are lost. Save writes only the text back. TX Text
            // Control keeps formatting in both directions.
            if (type == BinaryStreamType.WordprocessingML) { Load(ReadDocx(data), StringStreamType.PlainText, false); return; }
            using (var r = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                // Only data written by the Save below gets past this check. A document in TX Text
                // Control's own internal binary format fails it with a FormatException.
                if (r.ReadString() != Magic) throw new FormatException("Not an InternalUnicodeFormat document.");
                string body = r.ReadString();
                SetRtf(body, false);
                foreach (HeaderFooterType t in new[] { HeaderFooterType.Header, HeaderFooterType.Footer })
                {
                    bool has = r.ReadBoolean();
                    if (Sections == null) { if (has) r.ReadString(); continue; }
                    Sections[1].HeadersAndFooters.Remove(t);
                    if (!has) continue;
                    Sections[1].HeadersAndFooters.Add(t);
                    Sections[1].HeadersAndFooters.GetItem(t).Doc.Load(r.ReadString(), StringStreamType.RichTextFormat, false);
                }
            }
        }

        internal byte[] Save(BinaryStreamType type)
        {
            if (type == BinaryStreamType.WordprocessingML) return WriteDocx(Box.Text);
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms, Encoding.UTF8))
            {
                w.Write(Magic);
                w.Write(Box.Rtf);
                foreach (HeaderFooterType t in new[] { HeaderFooterType.Header, HeaderFooterType.Footer })
                {
                    HeaderFooter hf = Sections?[1].HeadersAndFooters.GetItem(t);
                    w.Write(hf != null);
                    if (hf != null) w.Write(hf.Doc.Box.Rtf);
                }
            }
            return ms.ToArray();
        }

        /// <summary>Inserts the body of an InternalUnicodeFormat document over the selection, without its closing paragraph mark.</summary>
        internal void InsertBody(byte[] data)
        {
            var doc = new TxDocument(false);
            doc.Load(data, BinaryStreamType.InternalUnicodeFormat);
            Edit(() => Box.SelectedRtf = Regex.Replace(doc.Box.Rtf, @"\\par\s*\}\s*$", "}"));
        }

        internal static string HtmlToText(string html)
        {
            string s = Regex.Replace(html, @"(?is)<(head|style|script)\b.*?</\1\s*>", "");
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"(?i)<br\s*/?>|</(p|div|li|h[1-6]|tr)\s*>", "\n");
            s = Regex.Replace(s, "<[^>]*>", "");
            s = WebUtility.HtmlDecode(s).Replace('\u00A0', ' ');
            s = Regex.Replace(s, @" *\n *", "\n");
            return s.Trim(' ').TrimEnd('\n');
        }

        internal static string TextToHtml(string text)
        {
            var sb = new StringBuilder("<html><body>");
            foreach (string p in text.Split('\n')) sb.Append("<p>").Append(WebUtility.HtmlEncode(p)).Append("</p>");
            return sb.Append("</body></html>").ToString();
        }

        static string ReadDocx(byte[] data)
        {
            using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            using (var s = zip.GetEntry("word/document.xml").Open())
            {
                var paras = XDocument.Load(s).Descendants(W + "p").Select(p => string.Concat(p.Descendants().Select(e =>
                    e.Name == W + "t" ? e.Value : e.Name == W + "tab" ? "\t" : e.Name == W + "br" ? "\n" : "")));
                return string.Join("\n", paras);
            }
        }

        static byte[] WriteDocx(string text)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
            {
                Action<string, XDocument> add = (name, x) => { using (var s = zip.CreateEntry(name).Open()) x.Save(s); };
                XNamespace ct = "http://schemas.openxmlformats.org/package/2006/content-types", rel = "http://schemas.openxmlformats.org/package/2006/relationships";
                add("[Content_Types].xml", new XDocument(new XElement(ct + "Types",
                    new XElement(ct + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                    new XElement(ct + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                    new XElement(ct + "Override", new XAttribute("PartName", "/word/document.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml")))));
                add("_rels/.rels", new XDocument(new XElement(rel + "Relationships", new XElement(rel + "Relationship", new XAttribute("Id", "rId1"),
                    new XAttribute("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument"), new XAttribute("Target", "word/document.xml")))));
                add("word/document.xml", new XDocument(new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W), new XElement(W + "body",
                    text.Split('\n').Select(p => new XElement(W + "p", new XElement(W + "r", new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), p))))))));
            }
            return ms.ToArray();
        }

        // ---- search, undo --------------------------------------------------------------------

        internal int Find(string text, int start, FindOptions options)
        {
            string all = Box.Text;
            var cmp = (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            if (string.IsNullOrEmpty(text) || all.Length == 0) return -1;
            start = Math.Max(0, Math.Min(start, all.Length));
            if ((options & FindOptions.Reverse) == 0) return all.IndexOf(text, start, cmp);
            return start == 0 ? -1 : all.LastIndexOf(text, Math.Min(start, all.Length - 1), cmp);
        }

        internal void BeginUndoAction()
        {
            if (actionDepth++ == 0) action = Snapshot();
        }

        /// <summary>The outermost end records the change since BeginUndoAction as one step, if there is one.</summary>
        internal void EndUndoAction()
        {
            if (actionDepth == 0 || --actionDepth > 0) return;
            UndoState after = Snapshot();
            if (after.Rtf == action.Rtf) return;
            undoSteps.Push(new[] { action, after });
            redoSteps.Clear();
        }

        internal void Undo() => Step(undoSteps, redoSteps, 0);

        internal void Redo() => Step(redoSteps, undoSteps, 1);

        /// <summary>Moves the last step to the other stack and puts the document back as it was before (0) or after (1) it.</summary>
        void Step(Stack<UndoState[]> from, Stack<UndoState[]> to, int side)
        {
            if (from.Count == 0) return;
            UndoState[] step = from.Pop();
            to.Push(step);
            actionDepth++;
            try { SetRtf(step[side].Rtf, false); Select(step[side].Start, step[side].Length); } finally { actionDepth--; }
            Box.Invalidate();
        }

        internal void ClearUndo()
        {
            undoSteps.Clear();
            redoSteps.Clear();
        }

        /// <summary>The document with its selection. Mono's RichTextBox writes a character past \'ff as \'hhhh and
        /// reads that back as other characters, so those are written as \uN? here.</summary>
        UndoState Snapshot()
        {
            string rtf = Box.Rtf;
            int at = 0;
            foreach (char c in Box.Text.Where(ch => ch > 0xff))
            {
                string code = @"\'" + ((int)c).ToString("X");
                if ((at = rtf.IndexOf(code, at, StringComparison.Ordinal)) < 0) break;
                rtf = rtf.Substring(0, at) + @"\u" + (short)c + "?" + rtf.Substring(at + code.Length);
            }
            return new UndoState { Rtf = rtf, Start = Box.SelectionStart, Length = Box.SelectionLength };
        }

        // ---- layout: lines, characters, pages ------------------------------------------------

        internal Point ScrollLocation
        {
            get
            {
                Point p = Box.GetPositionFromCharIndex(0);
                return new Point(Math.Max(0, -p.X) * TwipsPerPixel, Math.Max(0, -p.Y) * TwipsPerPixel);
            }
        }

        /// <summary>Pixel point in the box to document twips, and back.</summary>
        internal Point ToTwips(Point px)
        {
            Point s = ScrollLocation;
            return new Point(px.X * TwipsPerPixel + s.X, px.Y * TwipsPerPixel + s.Y);
        }

        internal Point ToPixels(Point twips)
        {
            Point s = ScrollLocation;
            return new Point((twips.X - s.X) / TwipsPerPixel, (twips.Y - s.Y) / TwipsPerPixel);
        }

        internal int LineCount => Box.GetLineFromCharIndex(Box.TextLength) + 1;

        internal int LinesPerPage
        {
            get
            {
                double f = PageUnit == MeasuringUnit.Inch ? 100 : 1;
                double inches = (PageSize.Height - (PageMargins.Top + PageMargins.Bottom) * f) / 100;
                return Math.Max(1, (int)(inches * 96 / Math.Max(1, Box.Font.Height)));
            }
        }

        /// <summary>
        /// Page numbers here come from a fixed number of lines per page, based on the height of the
        /// box's default font. TX Text Control takes them from its own page layout, so text with
        /// mixed font sizes or page breaks gives other page numbers there.
        /// </summary>
        internal int Pages => (LineCount - 1) / LinesPerPage + 1;

        internal Line GetLine(int index)
        {
            int count = LineCount;
            if (index < 0 || index >= count) throw new ArgumentOutOfRangeException(nameof(index));
            int start = Box.GetFirstCharIndexFromLine(index);
            int end = index + 1 < count ? Box.GetFirstCharIndexFromLine(index + 1) : Box.TextLength;
            if (start < 0) start = Box.TextLength;
            if (end < start) end = start;
            Point top = ToTwips(Box.GetPositionFromCharIndex(start));
            int height = Box.Font.Height * TwipsPerPixel;
            return new Line
            {
                Number = index + 1, Start = start + 1, Length = end - start, Text = Box.Text.Substring(start, end - start),
                Page = index / LinesPerPage + 1, TextBounds = new Rectangle(top.X, top.Y, Box.ClientSize.Width * TwipsPerPixel, height)
            };
        }

        internal TextChar GetChar(int number)
        {
            if (number < 1 || number > Box.TextLength) throw new ArgumentOutOfRangeException(nameof(number));
            Point p = ToTwips(Box.GetPositionFromCharIndex(number - 1));
            Point next = number < Box.TextLength ? ToTwips(Box.GetPositionFromCharIndex(number)) : p;
            int width = next.Y == p.Y && next.X > p.X ? next.X - p.X : Box.Font.Height * TwipsPerPixel / 2;
            return new TextChar { Number = number, Char = Box.Text[number - 1], Bounds = new Rectangle(p.X, p.Y, width, Box.Font.Height * TwipsPerPixel) };
        }

        // ---- spelling ------------------------------------------------------------------------

        static readonly Regex WordRegex = new Regex(@"\p{L}+(?:'\p{L}+)*");

        internal List<MisspelledWord> Misspelled(TXSpellChecker checker)
        {
            var list = new List<MisspelledWord>();
            if (checker == null || checker.Dictionaries.Count == 0) return list;
            foreach (Match m in WordRegex.Matches(Box.Text))
                if (!checker.IsKnown(m.Value)) list.Add(new MisspelledWord { Start = m.Index + 1, Length = m.Length, Text = m.Value });
            return list;
        }

        // ---- applying a detached Selection ---------------------------------------------------

        internal void Apply(Selection s)
        {
            if (s.Doc == this) return;
            Edit(() =>
            {
                Select(s.DetachedStart, s.DetachedLength);
                int start = Box.SelectionStart;
                if (s.TextSet) { Box.SelectedText = s.DetachedText ?? ""; Box.Select(start, (s.DetachedText ?? "").Length); }
                var target = new Selection(this);
                s.CopyFormatTo(target);
                if (s.TextSet) Box.Select(start + (s.DetachedText ?? "").Length, 0);
            });
        }
    }

    /// <summary>The RichTextBox of a document. The real control has no child controls, so code that colours every
    /// child of a form (004's Theme) leaves the editor as it is: this box ignores colours set from outside.
    /// A key or mouse-button message, with what the editor's handlers change on it, is one step of the document's
    /// Undo; Ctrl+Z and Ctrl+Y undo and redo those steps.</summary>
    internal class EditorBox : RichTextBox
    {
        internal TxDocument Doc;

        public override Color BackColor { get => base.BackColor; set { } }
        public override Color ForeColor { get => base.ForeColor; set { } }

        protected override void WndProc(ref Message m)
        {
            bool input = m.Msg >= 0x100 && m.Msg <= 0x109 || m.Msg >= 0x201 && m.Msg <= 0x209;
            if (input) Doc.BeginUndoAction();
            try { base.WndProc(ref m); } finally { if (input) Doc.EndUndoAction(); }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (!ReadOnly && keyData == (Keys.Control | Keys.Z)) Doc.Undo();
            else if (!ReadOnly && keyData == (Keys.Control | Keys.Y)) Doc.Redo();
            else return base.ProcessCmdKey(ref msg, keyData);
            return true;
        }
    }

    /// <summary>The selected range with its formatting; bound to a document, or a detached set of values that TextControl.Selection = applies.</summary>
    public class Selection
    {
        internal readonly TxDocument Doc;
        internal int DetachedStart, DetachedLength;
        internal string DetachedText = string.Empty;
        internal bool TextSet;
        bool? bold, italic;
        FontUnderlineStyle? underline;
        Color? backColor;
        string fontName;
        int? fontSize;
        CultureInfo culture;
        ListFormat listFormat;

        public Selection() { }

        public Selection(int start, int length) { DetachedStart = start; DetachedLength = length; }

        internal Selection(TxDocument doc) { Doc = doc; }

        RichTextBox Box => Doc.Box;

        public int Start
        {
            get => Doc != null ? Box.SelectionStart : DetachedStart;
            set { if (Doc != null) Doc.Select(value, Math.Max(0, Math.Min(Box.SelectionLength, Box.TextLength - value))); else DetachedStart = value; }
        }

        public int Length
        {
            get => Doc != null ? Box.SelectionLength : DetachedLength;
            set { if (Doc != null) Doc.Select(Box.SelectionStart, value); else DetachedLength = value; }
        }

        public string Text
        {
            get => Doc != null ? Box.SelectedText : DetachedText;
            set { if (Doc != null) Doc.Edit(() => Box.SelectedText = value ?? ""); else { DetachedText = value; TextSet = true; } }
        }

        public bool Bold
        {
            get => Doc != null ? CurrentFont.Bold : bold ?? false;
            set { if (Doc != null) Style(FontStyle.Bold, value); else bold = value; }
        }

        public bool Italic
        {
            get => Doc != null ? CurrentFont.Italic : italic ?? false;
            set { if (Doc != null) Style(FontStyle.Italic, value); else italic = value; }
        }

        public FontUnderlineStyle Underline
        {
            get => Doc != null ? (CurrentFont.Underline ? FontUnderlineStyle.Underline : FontUnderlineStyle.Normal) : underline ?? FontUnderlineStyle.Normal;
            set { if (Doc != null) Style(FontStyle.Underline, (value & FontUnderlineStyle.Underline) != 0); else underline = value; }
        }

        public Color TextBackColor
        {
            get => Doc != null ? Box.SelectionBackColor : backColor ?? Color.Empty;
            set { if (Doc != null) Doc.Edit(() => Box.SelectionBackColor = value); else backColor = value; }
        }

        public string FontName
        {
            get => Doc != null ? CurrentFont.Name : fontName;
            set { if (Doc != null) Format(f => new Font(value, f.SizeInPoints, f.Style, GraphicsUnit.Point)); else fontName = value; }
        }

        /// <summary>Font size in twips (points * 20).</summary>
        public int FontSize
        {
            get => Doc != null ? (int)Math.Round(CurrentFont.SizeInPoints * 20) : fontSize ?? 0;
            set { if (Doc != null) Format(f => new Font(f.FontFamily, value / 20f, f.Style, GraphicsUnit.Point)); else fontSize = value; }
        }

        public CultureInfo Culture
        {
            get => Doc != null ? Doc.Culture : culture;
            // Setting the culture of a bound selection changes the culture of the whole document
            // here. In TX Text Control it applies only to the selected text.
            set { if (Doc != null) Doc.Culture = value; else culture = value; }
        }

        public ListFormat ListFormat => Doc != null ? new ListFormat(Doc) : listFormat ?? (listFormat = new ListFormat(null));

        public void Load(string data, StringStreamType type) => Doc.Load(data, type, true);

        /// <summary>
        /// The LoadSettings argument is ignored here, so it neither changes how the data loads nor
        /// receives anything back. TX Text Control applies these settings to the load.
        /// </summary>
        public void Load(string data, StringStreamType type, LoadSettings settings) => Doc.Load(data, type, true);

        Font CurrentFont => Box.SelectionFont ?? Box.Font;

        void Style(FontStyle flag, bool on) => Format(f => new Font(f, on ? f.Style | flag : f.Style & ~flag));

        /// <summary>Changes the font of the selection run by run, so a selection of mixed fonts keeps what is not changed.</summary>
        void Format(Func<Font, Font> change)
        {
            Doc.Edit(() =>
            {
                int start = Box.SelectionStart, length = Box.SelectionLength;
                if (length == 0) { Box.SelectionFont = change(CurrentFont); return; }
                var runs = new List<Tuple<int, int, Font>>();
                for (int i = start; i < start + length; i++)
                {
                    Box.Select(i, 1);
                    Font f = CurrentFont;
                    if (runs.Count > 0 && runs[runs.Count - 1].Item3.Equals(f)) runs[runs.Count - 1] = Tuple.Create(runs[runs.Count - 1].Item1, i + 1 - runs[runs.Count - 1].Item1, f);
                    else runs.Add(Tuple.Create(i, 1, f));
                }
                foreach (var run in runs) { Box.Select(run.Item1, run.Item2); Box.SelectionFont = change(run.Item3); }
                Box.Select(start, length);
            });
        }

        internal void CopyFormatTo(Selection t)
        {
            if (bold.HasValue) t.Bold = bold.Value;
            if (italic.HasValue) t.Italic = italic.Value;
            if (underline.HasValue) t.Underline = underline.Value;
            if (backColor.HasValue) t.TextBackColor = backColor.Value;
            if (fontName != null) t.FontName = fontName;
            if (fontSize.HasValue) t.FontSize = fontSize.Value;
            if (culture != null) t.Culture = culture;
            listFormat?.CopyTo(t.ListFormat);
        }
    }

    /// <summary>List formatting of the paragraph at the selection, kept as a text prefix ("1. " or "• ").</summary>
    public class ListFormat
    {
        static readonly Regex Numbered = new Regex(@"^[ \t]*(\d+)[.)][ \t]+"), Bulleted = new Regex(@"^[ \t]*[•·▪][ \t]+");
        readonly TxDocument doc;
        ListType? type;
        bool? restart;

        internal ListFormat(TxDocument doc) { this.doc = doc; }

        /// <summary>
        /// TX Text Control keeps list formatting as a paragraph attribute, so the number or bullet
        /// is not part of the text there. Here the prefix is ordinary text, so it counts in text
        /// positions, lengths, Find and the saved text.
        /// </summary>
        public ListType Type
        {
            get => doc == null ? type ?? ListType.None : TypeOf(Paragraph(doc.Box.SelectionStart));
            set
            {
                if (doc == null) { type = value; return; }
                int p = Paragraph(doc.Box.SelectionStart);
                string text = Head(p);
                Match m = Numbered.Match(text);
                if (!m.Success) m = Bulleted.Match(text);
                int prev = PreviousNumber(p);
                string prefix = value == ListType.Numbered ? (prev + 1) + ". " : value == ListType.Bulleted ? "• " : "";
                Replace(p, m.Success ? m.Length : 0, prefix);
            }
        }

        /// <summary>True where a numbered paragraph starts again at 1; setting false continues the previous paragraph's numbering.</summary>
        public bool RestartNumbering
        {
            get
            {
                if (doc == null) return restart ?? false;
                Match m = Numbered.Match(Head(Paragraph(doc.Box.SelectionStart)));
                return m.Success && m.Groups[1].Value == "1";
            }
            set
            {
                if (doc == null) { restart = value; return; }
                int p = Paragraph(doc.Box.SelectionStart);
                if (TypeOf(p) != ListType.Numbered) return;
                int n = value ? 1 : PreviousNumber(p) + 1;
                int sel = doc.Box.SelectionStart, len = doc.Box.SelectionLength;
                // Renumbers this paragraph and the numbered paragraphs that follow it directly, as one step of Undo.
                doc.BeginUndoAction();
                while (p <= doc.Text.Length)
                {
                    Match m = Numbered.Match(Head(p));
                    if (!m.Success) break;
                    Group g = m.Groups[1];
                    string num = (n++).ToString();
                    if (p + g.Index <= sel) sel += num.Length - g.Length;
                    Replace(p + g.Index, g.Length, num);
                    int end = doc.Text.IndexOf('\n', p);
                    if (end < 0) break;
                    p = end + 1;
                }
                doc.EndUndoAction();
                doc.Select(Math.Max(0, sel), len);
            }
        }

        internal void CopyTo(ListFormat t)
        {
            if (type.HasValue) t.Type = type.Value;
            if (restart.HasValue) t.RestartNumbering = restart.Value;
        }

        /// <summary>The start of the paragraph at p, long enough for a list prefix.</summary>
        string Head(int p)
        {
            string text = doc.Text;
            return text.Substring(p, Math.Min(40, text.Length - p));
        }

        int Paragraph(int pos) => pos <= 0 ? 0 : doc.Text.LastIndexOf('\n', Math.Min(pos, doc.Text.Length) - 1) + 1;

        ListType TypeOf(int p)
        {
            string text = Head(p);
            return Numbered.IsMatch(text) ? ListType.Numbered : Bulleted.IsMatch(text) ? ListType.Bulleted : ListType.None;
        }

        int PreviousNumber(int p)
        {
            if (p == 0) return 0;
            Match m = Numbered.Match(Head(Paragraph(p - 1)));
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }

        void Replace(int start, int length, string text)
        {
            int sel = doc.Box.SelectionStart, len = doc.Box.SelectionLength;
            doc.Edit(() => { doc.Box.Select(start, length); doc.Box.SelectedText = text; });
            doc.Select(Math.Max(0, sel >= start + length ? sel + text.Length - length : sel), len);
        }
    }

    /// <summary>The caret position: from the control, or one to move the caret to (text position, location in twips, or page/line/column).</summary>
    public class InputPosition
    {
        readonly TxDocument doc;
        readonly int textPosition = -1, page, line, column;
        readonly Point? location;

        public InputPosition(int textPosition) { this.textPosition = textPosition; }

        public InputPosition(Point location) { this.location = location; }

        public InputPosition(int page, int line, int column) { this.page = page; this.line = line; this.column = column; }

        internal InputPosition(TxDocument doc) { this.doc = doc; textPosition = doc.Box.SelectionStart; }

        public int TextPosition => doc == null ? textPosition : doc.Box.SelectionStart;

        /// <summary>One-based line number.</summary>
        public int Line => doc == null ? line : doc.Box.GetLineFromCharIndex(TextPosition) + 1;

        /// <summary>Caret location in twips, relative to the document.</summary>
        public Point Location => doc == null ? location ?? Point.Empty : doc.ToTwips(doc.Box.GetPositionFromCharIndex(TextPosition));

        public bool InactiveMarker
        {
            get => doc != null && !doc.Box.HideSelection;
            set { if (doc != null) doc.Box.HideSelection = !value; }
        }

        public void ScrollTo() => doc?.Box.ScrollToCaret();

        /// <summary>Where this position lies in the given document.</summary>
        internal int Resolve(TxDocument d)
        {
            if (location.HasValue) return d.Box.GetCharIndexFromPosition(d.ToPixels(location.Value));
            if (textPosition >= 0) return Math.Min(textPosition, d.Box.TextLength);
            int index = Math.Max(0, Math.Min(d.LineCount - 1, (page - 1) * d.LinesPerPage + line - 1));
            int first = d.Box.GetFirstCharIndexFromLine(index);
            return Math.Min(d.Box.TextLength, Math.Max(0, first) + column);
        }
    }

    /// <summary>The visual lines; the indexer and Number are one-based.</summary>
    public class LineCollection
    {
        readonly TxDocument doc;
        internal LineCollection(TxDocument doc) { this.doc = doc; }

        public int Count => doc.LineCount;

        public Line this[int number] => doc.GetLine(number - 1);

        /// <summary>The line that holds the given (zero-based) text position.</summary>
        public Line GetItem(int textPosition) => doc.GetLine(doc.Box.GetLineFromCharIndex(Math.Max(0, Math.Min(textPosition, doc.Box.TextLength))));

        /// <summary>The line at a point in the control (pixels).</summary>
        public Line GetItem(Point location) => GetItem(doc.Box.GetCharIndexFromPosition(location));
    }

    /// <summary>The characters of the text; the indexer is the one-based character number.</summary>
    public class TextCharCollection : IEnumerable
    {
        readonly TxDocument doc;
        internal TextCharCollection(TxDocument doc) { this.doc = doc; }

        public int Count => doc.Box.TextLength;

        public TextChar this[int number] => doc.GetChar(number);

        public IEnumerator GetEnumerator() { for (int i = 1; i <= Count; i++) yield return doc.GetChar(i); }
    }

    public class MisspelledWordCollection : IEnumerable
    {
        readonly TxDocument doc;
        readonly List<MisspelledWord> words;
        internal MisspelledWordCollection(TxDocument doc, List<MisspelledWord> words) { this.doc = doc; this.words = words; }

        public int Count => words.Count;

        /// <summary>The misspelled word that touches the given (zero-based) text position, or null.</summary>
        public MisspelledWord GetItem(int textPosition) => words.FirstOrDefault(w => w.Start - 1 <= textPosition && textPosition <= w.Start - 1 + w.Length);

        /// <summary>Replaces the misspelled word with the given text.</summary>
        public void Remove(MisspelledWord word, string replacement)
        {
            doc.Edit(() => { doc.Box.Select(word.Start - 1, word.Length); doc.Box.SelectedText = replacement ?? ""; });
            words.Remove(word);
        }

        public IEnumerator GetEnumerator() => words.GetEnumerator();
    }

    /// <summary>The document has one section, number 1.</summary>
    public class SectionCollection
    {
        readonly Section section = new Section();

        /// <summary>
        /// Only section 1 exists here, and any other number throws ArgumentOutOfRangeException. TX
        /// Text Control documents can hold several sections, each with its own headers and footers.
        /// </summary>
        public Section this[int number] => number == 1 ? section : throw new ArgumentOutOfRangeException(nameof(number));

        /// <summary>The section at the input position.</summary>
        public Section GetItem() => section;
    }

    public class Section
    {
        public HeaderFooterCollection HeadersAndFooters { get; } = new HeaderFooterCollection();
    }

    public class HeaderFooterCollection
    {
        readonly Dictionary<HeaderFooterType, HeaderFooter> items = new Dictionary<HeaderFooterType, HeaderFooter>();

        internal IEnumerable<HeaderFooter> All => items.Values;

        /// <summary>The header or footer, or null when the section has none.</summary>
        public HeaderFooter GetItem(HeaderFooterType type) => items.TryGetValue(type, out HeaderFooter hf) ? hf : null;

        /// <summary>Adds an empty header or footer; false when the section has one already.</summary>
        public bool Add(HeaderFooterType type)
        {
            if (items.ContainsKey(type)) return false;
            items[type] = new HeaderFooter();
            return true;
        }

        public bool Remove(HeaderFooterType type) => items.Remove(type);
    }

    public class HeaderFooter
    {
        internal readonly TxDocument Doc = new TxDocument(false);
        internal HeaderFooter() { }

        /// <summary>
        /// This flag is only stored here and changes nothing. In TX Text Control it links the
        /// header or footer to the one of the previous section.
        /// </summary>
        public bool ConnectedToPrevious { get; set; } = true;
        public Selection Selection => new Selection(Doc);

        /// <summary>Leaves the header or footer; the body is where editing goes on.</summary>
        public void Deactivate() => Doc.Select(0, 0);
    }
}
