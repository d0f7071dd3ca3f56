// Stands in for TX Text Control: the DocumentServer mail merge, which fills «FieldName» merge fields from a DataTable.
using System;
using System.ComponentModel;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TXTextControl.DocumentServer.Fields;

namespace TXTextControl.DocumentServer
{
    public enum FileFormat { InternalUnicodeFormat, RichTextFormat, HTMLFormat, PlainText, WordprocessingML }

    /// <summary>Merges a template's fields, written «FieldName» (or «Table.FieldName»), with the first row of a DataTable.</summary>
    public class MailMerge : Component
    {
        static readonly Regex FieldRegex = new Regex("«([^«»\n]+)»");
        TxDocument template, document;

        public delegate void FieldMergedHandler(object sender, FieldMergedEventArgs e);

        public class FieldMergedEventArgs : EventArgs
        {
            internal FieldMergedEventArgs(MergeField field) { MailMergeFieldAdapter = field; }

            /// <summary>The field being merged (a MergeField); its Text may be changed.</summary>
            public object MailMergeFieldAdapter { get; }

            /// <summary>InternalUnicodeFormat content to put in place of the field, instead of its text.</summary>
            public byte[] MergedField { get; set; }
        }

        /// <summary>Raised for each field that gets a value.</summary>
        public event FieldMergedHandler FieldMerged;

        public MailMerge() { }

        public MailMerge(IContainer container) { container?.Add(this); }

        /// <summary>The editor the merge is meant for; the merge itself works on its own document.</summary>
        public object TextComponent { get; set; }

        public void LoadTemplateFromMemory(byte[] data, FileFormat format)
        {
            template = new TxDocument(true);
            if (format == FileFormat.InternalUnicodeFormat) template.Load(data, BinaryStreamType.InternalUnicodeFormat);
            else if (format == FileFormat.WordprocessingML) template.Load(data, BinaryStreamType.WordprocessingML);
            else LoadTemplateFromMemory(System.Text.Encoding.UTF8.GetString(data), format);
        }

        public void LoadTemplateFromMemory(string data, FileFormat format)
        {
            template = new TxDocument(true);
            template.Load(data, format == FileFormat.RichTextFormat ? StringStreamType.RichTextFormat
                : format == FileFormat.HTMLFormat ? StringStreamType.HTMLFormat : StringStreamType.PlainText, false);
        }

        /// <summary>Makes the merged document from the template and the table's first row (fields without a column stay).</summary>
        public void Merge(DataTable table)
        {
            if (template == null) throw new InvalidOperationException("No template loaded.");
            document = new TxDocument(true);
            document.Load(template.Save(BinaryStreamType.InternalUnicodeFormat), BinaryStreamType.InternalUnicodeFormat);
            DataRow row = table != null && table.Rows.Count > 0 ? table.Rows[0] : null;
            if (row == null) return;
            MergeFields(document, row);
            foreach (HeaderFooter hf in document.Sections[1].HeadersAndFooters.All) MergeFields(hf.Doc, row);
        }

        void MergeFields(TxDocument doc, DataRow row)
        {
            RichTextBox box = doc.Box;
            int pos = 0;
            Match m;
            while ((m = FieldRegex.Match(box.Text, pos)).Success)
            {
                string name = m.Groups[1].Value;
                string column = row.Table.Columns.Contains(name) ? name
                    : name.Contains(".") && row.Table.Columns.Contains(name.Substring(name.LastIndexOf('.') + 1)) ? name.Substring(name.LastIndexOf('.') + 1) : null;
                if (column == null) { pos = m.Index + m.Length; continue; }
                var field = new MergeField(name, Convert.ToString(row[column]));
                var args = new FieldMergedEventArgs(field);
                FieldMerged?.Invoke(this, args);
                int before = box.TextLength;
                box.Select(m.Index, m.Length);
                if (args.MergedField != null) doc.InsertBody(args.MergedField);
                else box.SelectedText = field.Text ?? "";
                pos = m.Index + m.Length + box.TextLength - before;
            }
        }

        public void SaveDocumentToMemory(out byte[] data, BinaryStreamType type, SaveSettings settings) => data = Result.Save(type);

        public void SaveDocumentToMemory(out string data, StringStreamType type, SaveSettings settings) => data = Result.Save(type);

        TxDocument Result => document ?? throw new InvalidOperationException("Merge has not run.");
    }
}

namespace TXTextControl.DocumentServer.Fields
{
    public class MergeField
    {
        public MergeField() { }

        public MergeField(string name, string text) { Name = name; Text = text; }

        public string Name { get; set; }

        public string Text { get; set; }
    }
}
