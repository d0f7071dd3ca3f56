// Stand-in for Nuance's DS360 SpeechKit (Nuance.SpeechAnywhere): the "heard" speech and its formatting.
using System;
using System.Collections.Generic;
using System.IO;

namespace Nuance.SpeechAnywhere.Events
{
    // The speech the session hears: the non-empty lines of the file named by STUB_SPEECH_FILE.
    internal static class SpeechFeed
    {
        internal static IList<string> ReadLines()
        {
            List<string> lines = new List<string>();
            string path = Environment.GetEnvironmentVariable("STUB_SPEECH_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return lines;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length > 0)
                    lines.Add(line.Trim());
            }
            return lines;
        }
    }
}

namespace Nuance.SpeechAnywhere.MedRad
{
    internal static class DictationFormatter
    {
        // A recognized phrase is separated by a space from a word that ends right before the
        // insertion point.
        internal static string Format(string text, int insertAt, string utterance)
        {
            if (insertAt > 0 && insertAt <= text.Length && !char.IsWhiteSpace(text[insertAt - 1]))
                return " " + utterance;
            return utterance;
        }
    }
}
