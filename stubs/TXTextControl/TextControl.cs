// Stands in for TX Text Control: the TextControl editor (a RichTextBox in a Control) and the windowless ServerTextControl.
using System;
using System.Drawing;
using System.Windows.Forms;
using TXTextControl.Proofing;

namespace TXTextControl
{
    public class TextControl : Control
    {
        internal readonly TxDocument Doc = new TxDocument(true);
        ButtonBar buttonBar;
        RulerBar rulerBar;
        EditMode editMode;

        /// <summary>Raised when the selection or caret moves (the button bar follows it).</summary>
        internal event EventHandler SelectionChanged;

        public TextControl()
        {
            RichTextBox box = Doc.Box;
            box.Dock = DockStyle.Fill;
            box.BorderStyle = BorderStyle.None;
            Controls.Add(box);
            // Input reaches the inner box; its events are raised as this control's, with the same arguments.
            box.KeyDown += (s, e) => OnKeyDown(e);
            box.KeyPress += (s, e) => OnKeyPress(e);
            box.KeyUp += (s, e) => OnKeyUp(e);
            box.MouseDown += (s, e) => OnMouseDown(e);
            box.MouseMove += (s, e) => OnMouseMove(e);
            box.MouseUp += (s, e) => OnMouseUp(e);
            box.TextChanged += (s, e) => OnTextChanged(e);
            box.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, e);
        }

        public override string Text
        {
            get => Doc?.Box.Text ?? base.Text;
            set { if (Doc == null) base.Text = value; else Doc.Edit(() => Doc.Box.Text = value ?? ""); }
        }

        public Selection Selection
        {
            get => new Selection(Doc);
            set => Doc.Apply(value);
        }

        public void Select(int start, int length) => Doc.Select(start, length);

        public void SelectAll() => Doc.Box.SelectAll();

        /// <summary>
        /// The zero-based position of the text, or -1; the selection is left as it is. A miss
        /// tells the user "The text was not found." unless NoMessageBox is given.
        /// </summary>
        public int Find(string text, int start, FindOptions options)
        {
            int found = Doc.Find(text, start, options);
            if (found < 0 && (options & FindOptions.NoMessageBox) == 0)
                MessageBox.Show(FindForm(), "The text was not found.", "Find");
            return found;
        }

        public void Undo() => Doc.Undo();

        public void Redo() => Doc.Redo();

        public void Cut() => Doc.Edit(Doc.Box.Cut);

        public void Copy() => Doc.Box.Copy();

        public void Paste() => Doc.Edit(Doc.Box.Paste);

        /// <summary>Shows the find dialog; each search starts after the selection and selects what it finds.</summary>
        public void Find() => Dialogs.Find(this);

        /// <summary>Shows the spelling dialog over MisspelledWords.</summary>
        public void SpellCheckDialog() => Dialogs.Spelling(this);

        /// <summary>Shows the document, with its header and footer, in a print preview.</summary>
        public void PrintPreview(string documentName) => Dialogs.PrintPreview(Doc, documentName);

        public void ClearUndo() => Doc.ClearUndo();

        /// <summary>Groups the changes up to EndUndoAction into one step of Undo.</summary>
        public void BeginUndoAction(string name) => Doc.BeginUndoAction();

        public void EndUndoAction() => Doc.EndUndoAction();

        public InputPosition InputPosition
        {
            get => new InputPosition(Doc);
            set { Doc.Select(value.Resolve(Doc), 0); Doc.Box.ScrollToCaret(); }
        }

        public LineCollection Lines => new LineCollection(Doc);

        public TextCharCollection TextChars => new TextCharCollection(Doc);

        public int Pages => Doc.Pages;

        public SectionCollection Sections => Doc.Sections;

        public EditMode EditMode
        {
            get => editMode;
            set { editMode = value; Doc.Box.ReadOnly = value == EditMode.ReadAndSelect; }
        }

        public ButtonBar ButtonBar
        {
            get => buttonBar;
            set { buttonBar?.Attach(null); buttonBar = value; buttonBar?.Attach(this); }
        }

        public RulerBar RulerBar
        {
            get => rulerBar;
            set => rulerBar = value;
        }

        public TXSpellChecker SpellChecker { get; set; }

        public bool IsSpellCheckingEnabled { get; set; }

        /// <summary>Words of the text found in no dictionary of SpellChecker; empty while spell checking is off.</summary>
        public MisspelledWordCollection MisspelledWords =>
            new MisspelledWordCollection(Doc, Doc.Misspelled(IsSpellCheckingEnabled ? SpellChecker : null));

        public PageSize PageSize
        {
            get => Doc.PageSize;
            set => Doc.PageSize = value ?? new PageSize();
        }

        public PageMargins PageMargins
        {
            get => Doc.PageMargins;
            set => Doc.PageMargins = value ?? new PageMargins();
        }

        public MeasuringUnit PageUnit
        {
            get => Doc.PageUnit;
            set => Doc.PageUnit = value;
        }

        /// <summary>Top-left of the visible part of the document, in twips.</summary>
        public Point ScrollLocation => Doc.ScrollLocation;

        public ScrollBars ScrollBars
        {
            get => (ScrollBars)Doc.Box.ScrollBars;
            set => Doc.Box.ScrollBars = (RichTextBoxScrollBars)value;
        }

        public bool HideSelection
        {
            get => Doc.Box.HideSelection;
            set => Doc.Box.HideSelection = value;
        }

        /// <summary>Kept for callers; the RichTextBox caret has one width.</summary>
        public int CaretWidth { get; set; } = 1;

        public string FormattingPrinter { get; set; }

        public new bool Focused => Doc.Box.Focused;

        public new bool Focus() => Doc.Box.Focus();

        public void Load(byte[] data, BinaryStreamType type) => Doc.Load(data, type);

        public void Save(out byte[] data, BinaryStreamType type) => data = Doc.Save(type);

        public void Save(out byte[] data, BinaryStreamType type, SaveSettings settings) => data = Doc.Save(type);

        public void Save(out string data, StringStreamType type) => data = Doc.Save(type);

        public void Save(out string data, StringStreamType type, SaveSettings settings) => data = Doc.Save(type);
    }

    /// <summary>The same document model without a window.</summary>
    public class ServerTextControl : IDisposable
    {
        internal readonly TxDocument Doc = new TxDocument(true);

        public bool Create() => true;

        public Font Font
        {
            get => Doc.Box.Font;
            set => Doc.Box.Font = value;
        }

        public string Text
        {
            get => Doc.Text;
            set => Doc.Edit(() => Doc.Box.Text = value ?? "");
        }

        public Selection Selection
        {
            get => new Selection(Doc);
            set => Doc.Apply(value);
        }

        public void Select(int start, int length) => Doc.Select(start, length);

        public int Pages => Doc.Pages;

        public SectionCollection Sections => Doc.Sections;

        public void Load(string data, StringStreamType type) => Doc.Load(data, type, false);

        public void Load(string data, StringStreamType type, LoadSettings settings) => Doc.Load(data, type, false);

        public void Load(byte[] data, BinaryStreamType type) => Doc.Load(data, type);

        public void Load(byte[] data, BinaryStreamType type, LoadSettings settings) => Doc.Load(data, type);

        public void Save(out byte[] data, BinaryStreamType type) => data = Doc.Save(type);

        public void Save(out byte[] data, BinaryStreamType type, SaveSettings settings) => data = Doc.Save(type);

        public void Save(out string data, StringStreamType type) => data = Doc.Save(type);

        public void Save(out string data, StringStreamType type, SaveSettings settings) => data = Doc.Save(type);

        public void Dispose() => Doc.Box.Dispose();
    }
}
