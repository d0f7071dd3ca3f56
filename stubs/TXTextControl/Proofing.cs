// Stands in for TX Text Control: the TXSpellChecker and its word-list dictionaries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TXTextControl.Proofing
{
    /// <summary>Knows the words of its dictionaries; a word in none of them is misspelled.</summary>
    public class TXSpellChecker : Component
    {
        public DictionaryCollection Dictionaries { get; } = new DictionaryCollection();

        public CultureInfo[] DetectableLanguageScopes { get; set; }

        internal bool IsKnown(string word) => Dictionaries.Items.Any(d => d.Contains(word));
    }

    /// <summary>The loaded dictionaries; also walked as an enumerator (MoveNext/Current), which starts over after the end.</summary>
    public class DictionaryCollection : IEnumerator, IEnumerable
    {
        internal readonly List<Dictionary> Items = new List<Dictionary>();
        int index = -1;

        public int Count => Items.Count;

        public void Add(Dictionary dictionary) => Items.Add(dictionary);

        public object Current => Items[index];

        public bool MoveNext()
        {
            if (++index < Items.Count) return true;
            index = -1;
            return false;
        }

        public void Reset() => index = -1;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A word list; comparison ignores case.</summary>
    public abstract class Dictionary
    {
        internal readonly HashSet<string> Words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public string Name { get; protected set; }

        public CultureInfo Language { get; set; }

        public bool IsGetSuggestionsEnabled { get; set; }

        internal bool Contains(string word) => Words.Contains(word);
    }

    /// <summary>A user's word list file, one word per line (a missing file starts empty).</summary>
    public class UserDictionary : Dictionary
    {
        public UserDictionary(string path)
        {
            Name = Path.GetFileName(path);
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                    if (line.Trim().Length > 0) Words.Add(line.Trim());
        }

        public void Save(string path) => File.WriteAllLines(path, Words.OrderBy(w => w, StringComparer.OrdinalIgnoreCase));
    }

    /// <summary>A Hunspell .dic word list: a first line with the count, then one word per line, possibly with /flags.</summary>
    public class OpenOfficeDictionary : Dictionary
    {
        public OpenOfficeDictionary(string path)
        {
            Name = Path.GetFileName(path);
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string word = lines[i].Split('/')[0].Trim();
                if (word.Length > 0 && !(i == 0 && word.All(char.IsDigit))) Words.Add(word);
            }
        }
    }
}
