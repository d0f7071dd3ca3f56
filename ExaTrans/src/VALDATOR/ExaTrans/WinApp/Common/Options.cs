/*
 * Reads the application's appSettings once, in the static constructor, into static readonly fields
 * that the rest of the program reads without touching configuration again. Flags go through
 * ParseBool, counts and intervals through ParseInt with a default and a clamp, and FontSize
 * through float.TryParse. Most text settings are copied as they stand, so a missing key leaves
 * them null. Because the work runs in a static constructor, it happens on first use of the class,
 * and the values stay fixed for the life of the process; a later edit to the config file has no
 * effect until restart.
 */
using System;
using System.Configuration;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    internal static class Options
    {
        /// <summary>
        /// Feature flags; each one is false unless its key holds a value ParseBool accepts as true.
        /// </summary>
        public static readonly bool ApproveOnMic;
        public static readonly bool AutoScrollTx;
        public static readonly bool AutoUpdate;
        public static readonly bool CheckFlagBeforeApprove;
        public static readonly bool DisableTemplateRestartNumbering;
        public static readonly bool DisablePlaintextTemplate;
        public static readonly bool DisplayDragonMicLabel;
        public static readonly bool DragDropText;
        public static readonly bool GetAllFlags;
        public static readonly bool IncludeDictationUploadButton;
        public static readonly bool IncludePlayer;
        public static readonly bool IncludeUnderscore;
        public static readonly bool MicOn;
        public static readonly bool MicOnOff;
        public static readonly bool OpalCommands;
        public static readonly bool PowerMicNextVarV11;
        public static readonly bool ProvideFont;
        public static readonly bool SaveDragonProfile;
        public static readonly bool TransLoadNextStudy;
        public static readonly bool UseAppFont;
        public static readonly bool ValorSkip;

        /// <summary>
        /// Text settings; apart from DictationPlayerUrl and TlsValidation, which have fallbacks,
        /// each one is null when its key is absent.
        /// </summary>
        public static readonly string DefaultNextVariable;
        public static readonly string DateFormat;
        public static readonly string DefaultTag;
        public static readonly string DictationPlayerUrl;
        public static readonly string Font;
        public static readonly float FontSize;
        public static readonly string ScreenName;
        public static readonly string TlsValidation;
        public static readonly string UserDic;
        public static readonly string[] UserDicFiles;

        /// <summary>
        /// Numeric settings, each clamped by ParseInt to at least 0; a missing or non-numeric key
        /// gives the default passed in the constructor.
        /// </summary>
        public static readonly int BufferMilliseconds;
        public static readonly int MacroDelayInterval;
        public static readonly int NumberOfBuffers;
        public static readonly int PauseDelayInterval;
        public static readonly int PauseRecordingTimeout;
        public static readonly int SilencePacketInterval;

        static Options()
        {
            ApproveOnMic = ParseBool(ConfigurationManager.AppSettings["ApproveOnMic"], false);
            AutoScrollTx = ParseBool(ConfigurationManager.AppSettings["AutoScrollTx"], false);
            AutoUpdate = ParseBool(ConfigurationManager.AppSettings["AutoUpdate"], false);
            CheckFlagBeforeApprove = ParseBool(ConfigurationManager.AppSettings["CheckFlagBeforeApprove"], false);
            DisableTemplateRestartNumbering = ParseBool(ConfigurationManager.AppSettings["DisableTemplateRestartNumbering"], false);
            DisplayDragonMicLabel = ParseBool(ConfigurationManager.AppSettings["DisplayDragonMicLabel"], false);
            DragDropText = ParseBool(ConfigurationManager.AppSettings["DragDropText"], false);
            GetAllFlags = ParseBool(ConfigurationManager.AppSettings["GetAllFlags"], false);
            IncludeDictationUploadButton = ParseBool(ConfigurationManager.AppSettings["IncludeDictationUploadButton"], false);
            IncludePlayer = ParseBool(ConfigurationManager.AppSettings["IncludePlayer"], false);
            IncludeUnderscore = ParseBool(ConfigurationManager.AppSettings["IncludeUnderscore"], false);
            MicOn = ParseBool(ConfigurationManager.AppSettings["MicOn"], false);
            MicOnOff = ParseBool(ConfigurationManager.AppSettings["MicOnOff"], false);
            OpalCommands = ParseBool(ConfigurationManager.AppSettings["OpalCommands"], false);
            PowerMicNextVarV11 = ParseBool(ConfigurationManager.AppSettings["PowerMicNextVarV11"], false);
            ProvideFont = ParseBool(ConfigurationManager.AppSettings["ProvideFont"], false);
            SaveDragonProfile = ParseBool(ConfigurationManager.AppSettings["SaveDragonProfile"], false);
            TransLoadNextStudy = ParseBool(ConfigurationManager.AppSettings["TransLoadNextStudy"], false);
            UseAppFont = ParseBool(ConfigurationManager.AppSettings["UseAppFont"], false);
            ValorSkip = ParseBool(ConfigurationManager.AppSettings["ValorSkip"], false);
            DisablePlaintextTemplate = ParseBool(ConfigurationManager.AppSettings["DisablePlaintextTemplate"], false);

            BufferMilliseconds = ParseInt(ConfigurationManager.AppSettings["BufferMilliseconds"], 300);
            MacroDelayInterval = ParseInt(ConfigurationManager.AppSettings["MacroDelayInterval"], 5000);
            NumberOfBuffers = ParseInt(ConfigurationManager.AppSettings["NumberOfBuffers"], 3);
            PauseDelayInterval = ParseInt(ConfigurationManager.AppSettings["PauseDelayInterval"], 100);
            // The only setting with an upper bound: "45" becomes 30, "-5" becomes 0, and a missing
            // or non-numeric value gives 20.
            PauseRecordingTimeout = ParseInt(ConfigurationManager.AppSettings["PauseRecordingTimeout"], 20, 30);
            SilencePacketInterval = ParseInt(ConfigurationManager.AppSettings["SilencePacketInterval"], 2000);

            // Parsed with the current culture, so the decimal separator follows the machine's
            // locale; an unparseable or missing value gives 0.
            FontSize = float.TryParse(ConfigurationManager.AppSettings["FontSize"], out float fontSize) ? fontSize : 0;

            DefaultNextVariable = ConfigurationManager.AppSettings["DefaultNextVariable"];
            DateFormat = ConfigurationManager.AppSettings["DateFormat"];
            DefaultTag = ConfigurationManager.AppSettings["DefaultTag"];
            // The local dictation player's WebSocket.
            DictationPlayerUrl = ConfigurationManager.AppSettings["DictationPlayerUrl"] ?? "wss://exarecord.example:8422/ws";
            Font = ConfigurationManager.AppSettings["Font"];
            ScreenName = ConfigurationManager.AppSettings["ScreenName"];
            // Falls back to "Alert" only when the key is absent; an empty value stays empty,
            // because ?? replaces only null.
            TlsValidation = ConfigurationManager.AppSettings["TlsValidation"] ?? "Alert";
            UserDic = ConfigurationManager.AppSettings["UserDic"];
            // Split on commas without trimming, so "a.dic, b.dic" yields "a.dic" and " b.dic"; an
            // empty or blank UserDic gives an empty array rather than null.
            UserDicFiles = !string.IsNullOrWhiteSpace(UserDic) ? UserDic.Split(',') : Array.Empty<string>();
        }

        /// <summary>
        /// Turns a config string into a bool, falling back to defaultValue for null, blank or
        /// unrecognised text.
        /// </summary>
        private static bool ParseBool(string value, bool defaultValue = false)
        {
            if (string.IsNullOrWhiteSpace(value)) return defaultValue;
            // bool.TryParse accepts "true" and "false" in any case and ignores surrounding
            // whitespace; the checks below compare the whole string, so " on " with spaces falls
            // through to the default.
            if (bool.TryParse(value, out bool parsedBool)) return parsedBool;
            if (string.Equals(value, "0", StringComparison.CurrentCultureIgnoreCase)) return false;
            if (string.Equals(value, "1", StringComparison.CurrentCultureIgnoreCase)) return true;
            if (string.Equals(value, "off", StringComparison.CurrentCultureIgnoreCase)) return false;
            if (string.Equals(value, "on", StringComparison.CurrentCultureIgnoreCase)) return true;
            return defaultValue;
        }

        /// <summary>
        /// Parses an int and clamps it into [minValue, maxValue]; the fallback for a null or
        /// non-numeric value is returned as given, without clamping.
        /// </summary>
        private static int ParseInt(string value, int defaultValue, int maxValue = int.MaxValue, int minValue = 0)
        {
            if (!int.TryParse(value, out int parsedInt)) return defaultValue;
            // Max first raises values below minValue, then Min lowers values above maxValue: with
            // the default bounds, "-7" gives 0 and "500" stays 500.
            return Math.Min(Math.Max(parsedInt, minValue), maxValue);
        }
    }
}
