using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace VALDATOR.ExaTrans.WinApp.Models
{
    /// <summary>
    /// The local copy of the voice settings: one JSON file per server and user under the user's
    /// application data folder (ExaTrans\VoiceSettings).
    /// </summary>
    public static class VoiceSettingsStore
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ExaTrans", "VoiceSettings");

        /// <summary>
        /// Returns null when nothing is stored for this server and user, or the file is unreadable.
        /// </summary>
        public static VoiceSettings Read(string host, long userId)
        {
            string path = GetPath(host, userId);
            if (!File.Exists(path))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<VoiceSettings>(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                Program.Logger.LogError(ex, "Unable to read the local voice settings {Path}", path);
                return null;
            }
        }

        public static void Save(string host, long userId, VoiceSettings settings)
        {
            string path = GetPath(host, userId);
            try
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(path, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
            catch (Exception ex)
            {
                Program.Logger.LogError(ex, "Unable to save the local voice settings {Path}", path);
            }
        }

        /// <summary>
        /// The host (e.g. "https://exa.example:443") becomes part of the file name, with every
        /// character a file name cannot hold replaced by '_'.
        /// </summary>
        private static string GetPath(string host, long userId)
        {
            char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { ':', '/', '\\' }).ToArray();
            string name = new string((host ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
            return Path.Combine(Folder, name + "_" + userId + ".json");
        }
    }
}
