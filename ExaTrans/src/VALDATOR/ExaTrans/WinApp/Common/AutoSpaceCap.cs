using System.Linq;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Fits dictated text to the document text around the place it is inserted at: a space
    /// before it when it would otherwise join the previous word, a space after it when it would
    /// join the next word, and a capital first letter where a sentence starts.
    /// </summary>
    public static class AutoSpaceCap
    {
        /// <summary>
        /// After these (spaces skipped) the next word starts a sentence, as at the document start.
        /// The same set as ExaTx.capsChars.
        /// </summary>
        private static readonly string[] capsChars = new string[4] { ".", ":", "]", "\n" };

        /// <summary>
        /// Text that starts with one of these attaches to what precedes it, so no space is put in
        /// front. The same set as ExaTx.spaceChars.
        /// </summary>
        private static readonly string[] spaceChars = new string[4] { ".", ":", "\n", "," };

        /// <summary>
        /// selStart and selEnd are the (0-based) text positions of the range the text replaces;
        /// chars are the document's characters, numbered from 1.
        /// </summary>
        public static string AutoSpaceAndCap(string text, TextCharCollection chars, int selStart, int selEnd)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            int count = chars?.Count ?? 0;
            char? before = selStart > 0 && selStart <= count ? chars[selStart].Char : (char?)null;
            char? after = selEnd >= 0 && selEnd < count ? chars[selEnd + 1].Char : (char?)null;

            // The sentence context is the last character before the insertion that is not a space
            // or tab; a line or paragraph break counts, so text at the start of a line is
            // capitalised.
            char? context = null;
            for (int number = System.Math.Min(selStart, count); number >= 1; number--)
            {
                char c = chars[number].Char;
                if (c != ' ' && c != '\t' && c != '\u00A0')
                {
                    context = c;
                    break;
                }
            }

            if (context == null || capsChars.Contains(context.Value.ToString()) || char.IsControl(context.Value))
            {
                int first = 0;
                while (first < text.Length && !char.IsLetterOrDigit(text[first]))
                {
                    first++;
                }
                if (first < text.Length && char.IsLower(text[first]))
                {
                    text = text.Substring(0, first) + char.ToUpper(text[first]) + text.Substring(first + 1);
                }
            }

            if (before.HasValue && !char.IsWhiteSpace(before.Value) && !char.IsWhiteSpace(text[0]) && !spaceChars.Any(x => text.StartsWith(x)))
            {
                text = " " + text;
            }

            if (after.HasValue && char.IsLetterOrDigit(after.Value) && !char.IsWhiteSpace(text[text.Length - 1]))
            {
                text += " ";
            }

            return text;
        }
    }
}
