// Stands in for TX Text Control: the enums and small settings classes of the TXTextControl namespace.
using System;
using System.Drawing;

namespace TXTextControl
{
    public enum StringStreamType { RichTextFormat, HTMLFormat, PlainText }

    public enum BinaryStreamType { InternalUnicodeFormat, WordprocessingML }

    public enum HeaderFooterType { Header, Footer }

    public enum ApplicationFieldFormat { None, MSWord }

    public enum DocumentAccessPermissions { AllowAll, AllPermissions }

    /// <summary>Unit of PageMargins (PageSize stays in hundredths of an inch).</summary>
    public enum MeasuringUnit { HundredthsOfAnInch, Inch }

    public enum EditMode { Edit, ReadAndSelect }

    public enum ListType { None, Bulleted, Numbered }

    /// <summary>Normal is no underline, so Normal | Underline underlines.</summary>
    [Flags]
    public enum FontUnderlineStyle { Normal = 0, Underline = 1 }

    [Flags]
    public enum FindOptions { None = 0, MatchCase = 1, NoMessageBox = 4, Reverse = 8 }

    public class LoadSettings
    {
        public ApplicationFieldFormat ApplicationFieldFormat { get; set; }
        public string[] ApplicationFieldTypeNames { get; set; }
    }

    public class SaveSettings
    {
        public DocumentAccessPermissions DocumentAccessPermissions { get; set; }
    }

    public class PageMargins
    {
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }

    /// <summary>Page size in hundredths of an inch (A4 by default).</summary>
    public class PageSize
    {
        public double Width { get; set; } = 826.81;
        public double Height { get; set; } = 1169.31;
    }

    /// <summary>One visual line of the text. Number and Start are one-based, as in the control.</summary>
    public class Line
    {
        public int Number { get; internal set; }
        public int Start { get; internal set; }
        public int Length { get; internal set; }
        public string Text { get; internal set; }
        public int Page { get; internal set; }
        /// <summary>Bounds of the line's text in twips, relative to the document.</summary>
        public Rectangle TextBounds { get; internal set; }
    }

    public class TextChar
    {
        public int Number { get; internal set; }
        public char Char { get; internal set; }
        /// <summary>Bounds of the character in twips, relative to the document.</summary>
        public Rectangle Bounds { get; internal set; }
    }

    public class MisspelledWord
    {
        /// <summary>One-based position of the first character.</summary>
        public int Start { get; internal set; }
        public int Length { get; internal set; }
        public string Text { get; internal set; }
    }
}
