using System;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp.Extensions
{
    /// <summary>
    /// Caret and selection helpers over the editor's text, in text positions (0-based).
    /// </summary>
    public static class TextControlExtensions
    {
        /// <summary>
        /// Widens the selection (or the caret) to whole words, so dictated text replaces entire
        /// words rather than parts of them.
        /// </summary>
        public static void SnapSelectionToWord(this TextControl tc)
        {
            string text = tc.Text ?? string.Empty;
            int start = Math.Min(tc.Selection.Start, text.Length);
            int end = Math.Min(start + tc.Selection.Length, text.Length);
            while (start > 0 && IsWordChar(text[start - 1]))
                start--;
            while (end < text.Length && IsWordChar(text[end]))
                end++;
            tc.Select(start, end - start);
        }

        /// <summary>
        /// Moves the caret to the start of its line.
        /// </summary>
        public static void StartOfLine(this TextControl tc)
        {
            string text = tc.Text ?? string.Empty;
            int pos = Math.Min(tc.Selection.Start, text.Length);
            while (pos > 0 && text[pos - 1] != '\n' && text[pos - 1] != '\r')
                pos--;
            tc.Select(pos, 0);
        }

        /// <summary>
        /// Moves the caret to the end of its line, before the line break.
        /// </summary>
        public static void EndOfLine(this TextControl tc)
        {
            string text = tc.Text ?? string.Empty;
            int pos = Math.Min(tc.Selection.Start + tc.Selection.Length, text.Length);
            while (pos < text.Length && text[pos] != '\n' && text[pos] != '\r')
                pos++;
            tc.Select(pos, 0);
        }

        /// <summary>
        /// The start of the first paragraph whose selection satisfies the predicate, or -1.
        /// </summary>
        public static int IndexOfSelection(this ServerTextControl tx, Func<Selection, bool> predicate)
        {
            string text = tx.Text ?? string.Empty;
            for (int pos = 0; pos <= text.Length; pos = text.IndexOf('\n', pos) + 1)
            {
                tx.Select(pos, 0);
                if (predicate(tx.Selection))
                    return pos;
                if (text.IndexOf('\n', pos) < 0)
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Applies a change to the given range and then restores the user's selection.
        /// </summary>
        public static void ModifySelection(this TextControl tc, int start, int length, Action<Selection> change)
        {
            int oldStart = tc.Selection.Start;
            int oldLength = tc.Selection.Length;
            tc.Select(start, length);
            change(tc.Selection);
            tc.Select(oldStart, oldLength);
        }

        private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '\'' || c == '_';
    }
}
