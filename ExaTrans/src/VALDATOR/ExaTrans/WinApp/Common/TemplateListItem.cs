using System.Collections;
using System.Text.RegularExpressions;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// An id/name entry of the template, flag, finding and facility lists; combos show its Name.
    /// </summary>
    public class TemplateListItem
    {
        private static readonly Regex NonWord = new Regex(@"[^\p{L}\p{N}]+", RegexOptions.Compiled);

        private readonly string macroKeyword;

        public TemplateListItem(string id, string name, string lastUpdatedDate, ArrayList modalities, string macroKeyword)
        {
            Id = id;
            Name = name;
            LastUpdatedDate = lastUpdatedDate;
            Modalities = modalities;
            this.macroKeyword = macroKeyword;
        }

        public string Id { get; }

        public string Name { get; }

        public string LastUpdatedDate { get; }

        public ArrayList Modalities { get; }

        /// <summary>
        /// The normalised keyword; empty when the template has none.
        /// </summary>
        public string MacroKeyword => NormalizeMacroKeyword(macroKeyword);

        /// <summary>
        /// Lower case, with every run of characters other than letters and digits made one space,
        /// trimmed: "Chest, X-Ray " gives "chest x ray". Spoken and typed keywords then compare
        /// alike, and the result is safe inside a regular expression.
        /// </summary>
        public static string NormalizeMacroKeyword(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text ?? string.Empty;
            return NonWord.Replace(text.ToLowerInvariant(), " ").Trim();
        }

        public override string ToString() => Name;
    }
}
