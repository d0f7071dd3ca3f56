// Stands in for the nVoq speech recogniser: runs Debian's pocketsphinx_continuous (model from pocketsphinx-en-us) on 16 kHz 16-bit mono PCM.
using System.Diagnostics;
using System.Globalization;

namespace NvoqServer
{
    public record Word(string Text, double Start, double End);

    public static class Recognizer
    {
        public const int BytesPerSecond = 32000;
        public static string Program = Environment.GetEnvironmentVariable("POCKETSPHINX") ?? "pocketsphinx_continuous";

        // Words with start/end seconds relative to the start of pcm.
        public static async Task<List<Word>> Recognize(byte[] pcm, int length)
        {
            var words = new List<Word>();
            if (length < BytesPerSecond / 10) return words;
            string wav = Path.Combine(Path.GetTempPath(), "nvoq-" + Guid.NewGuid().ToString("N") + ".wav");
            try
            {
                using (var f = new BinaryWriter(File.Create(wav)))
                {
                    f.Write("RIFF"u8); f.Write(36 + length); f.Write("WAVEfmt "u8); f.Write(16); f.Write((short)1); f.Write((short)1);
                    f.Write(16000); f.Write(BytesPerSecond); f.Write((short)2); f.Write((short)16); f.Write("data"u8); f.Write(length);
                    f.Write(pcm, 0, length);
                }
                var psi = new ProcessStartInfo(Program) { RedirectStandardOutput = true, RedirectStandardError = true };
                foreach (var a in new[] { "-infile", wav, "-time", "yes", "-logfn", "/dev/null" }) psi.ArgumentList.Add(a);
                using var p = Process.Start(psi)!;
                var err = p.StandardError.ReadToEndAsync();
                string output = await p.StandardOutput.ReadToEndAsync();
                await p.WaitForExitAsync();
                // With -time yes each recognised word is a line "word start end confidence"; fillers are <s>, </s>, <sil>, [NOISE], ++X++.
                foreach (var line in output.Split('\n'))
                {
                    var t = line.Trim().Split(' ');
                    if (t.Length == 4 && double.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double s)
                        && double.TryParse(t[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double e) && double.TryParse(t[3], NumberStyles.Float, CultureInfo.InvariantCulture, out _)
                        && !"<[+".Contains(t[0][0]))
                    {
                        int alt = t[0].IndexOf('(');
                        words.Add(new Word(alt > 0 ? t[0][..alt] : t[0], s, e));
                    }
                }
                return words;
            }
            finally
            {
                File.Delete(wav);
            }
        }
    }
}
