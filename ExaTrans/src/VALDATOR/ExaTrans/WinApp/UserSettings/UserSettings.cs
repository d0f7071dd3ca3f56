/*
 * Holds one user's dictation preferences in memory and fills each one from the server value, else
 * the local store for that host and user, else a built-in default. LoadAsync must run before the
 * properties are read; until then the flags are false and Theme and MicrophoneButtonMaps are null.
 * SaveAsync copies the properties into a VoiceSettings object and sends it to the server. The
 * local store is written only when the server reports that the save failed, and LoadAsync falls
 * back to that copy.
 */
using VALDATOR.ExaTrans.WinApp.Exa;
using VALDATOR.ExaTrans.WinApp.Models;
using System;
using System.Threading.Tasks;

namespace VALDATOR.ExaTrans.WinApp.UserSettings
{
    class UserSettings
    {
        public bool HoldToRecord { get; set; }
        public bool KeepDelimiters { get; set; }
        /// <summary>
        /// Each set maps the buttons of one microphone family to actions. The array is taken whole
        /// from whichever source supplies it, so entries from different sources are never merged.
        /// </summary>
        public ButtonMapSet[] MicrophoneButtonMaps { get; set; }
        public bool PinHypothesis { get; set; }
        public bool ReplaceEntireWord { get; set; }
        public bool ShowEnableApprovals { get; set; }
        public bool ShowHypothesis { get; set; }
        public string Theme { get; set; }

        public async Task LoadAsync(ExaClient exaApi, string host, long userId)
        {
            // The server and the local store are both read on every load, even when the server
            // supplies every value.
            var serverSettings = await exaApi.GetUserSettingsAsync(userId);
            var localSettings = VoiceSettingsStore.Read(host, userId);
            // The order is set for each field separately: a non-null server value wins, then a
            // local value, then the literal. For example, if the server gives null for
            // HoldToRecord and the local store holds true, the result is true.
            HoldToRecord = serverSettings?.HoldToRecord ?? localSettings?.HoldToRecord ?? false;
            KeepDelimiters = serverSettings?.KeepDelimiters ?? localSettings?.KeepDelimiters ?? false;
            // PinHypothesis and ShowHypothesis default to true, unlike the other flags, which
            // default to false.
            PinHypothesis = serverSettings?.PinHypothesis ?? localSettings?.PinHypothesis ?? true;
            ReplaceEntireWord = serverSettings?.ReplaceEntireWord ?? localSettings?.ReplaceEntireWord ?? false;
            ShowEnableApprovals = serverSettings?.ShowEnableApprovals ?? localSettings?.ShowEnableApprovals ?? false;
            ShowHypothesis = serverSettings?.ShowHypothesis ?? localSettings?.ShowHypothesis ?? true;
            Theme = serverSettings?.Theme ?? localSettings?.Theme ?? "Light";
            // Both default entries map FastForward and Rewind to moving between fields and leave
            // every other button set to "None".
            MicrophoneButtonMaps = serverSettings?.MicrophoneButtonMaps ?? localSettings?.MicrophoneButtonMaps ?? new ButtonMapSet[]
            {
                new ButtonMapSet() // Entry 0: Generic (the settings for "any" microphone)
                {
                    MicrophoneFamilyName = "Generic",
                    ButtonMaps = new ButtonMap[]
                    {
                        new ButtonMap() { Button = "FastForward", Action = "Next Field" },
                        new ButtonMap() { Button = "Rewind", Action = "Previous Field" },
                        new ButtonMap() { Button = "SeekStart", Action = "None" },
                        new ButtonMap() { Button = "SeekEnd", Action = "None" }
                    }
                },
                new ButtonMapSet() { // Entry 1: Philips specific settings
                    MicrophoneFamilyName = "PhilipsSpeechMike",
                    ButtonMaps = new ButtonMap[]
                    {
                        new ButtonMap() { Button = "FastForward", Action = "Next Field" },
                        new ButtonMap() { Button = "Rewind", Action = "Previous Field" },
                        new ButtonMap() { Button = "Command", Action = "None" },
                        new ButtonMap() { Button = "Eol", Action = "None" },
                        new ButtonMap() { Button = "Insert", Action = "None" },
                        new ButtonMap() { Button = "Instruction", Action = "None" },
                        new ButtonMap() { Button = "Function1", Action = "None" },
                        new ButtonMap() { Button = "Function2", Action = "None" },
                        new ButtonMap() { Button = "Function3", Action = "None" },
                        new ButtonMap() { Button = "Function4", Action = "None" }
                    }
                }
            };
        }

        /// <summary>
        /// Saves the current property values, so any edits should be made before this is called.
        /// </summary>
        public async Task SaveAsync(ExaClient exaApi, string host, long userId)
        {
            VoiceSettings settings = new VoiceSettings()
            {
                HoldToRecord = HoldToRecord,
                KeepDelimiters = KeepDelimiters,
                PinHypothesis = PinHypothesis,
                ReplaceEntireWord = ReplaceEntireWord,
                ShowEnableApprovals = ShowEnableApprovals,
                ShowHypothesis = ShowHypothesis,
                Theme = Theme,
                MicrophoneButtonMaps = MicrophoneButtonMaps
            };
            // The local copy is written only when SaveUserSettingsAsync returns false. After a
            // successful server save, the local store keeps whatever it held before.
            if (!await exaApi.SaveUserSettingsAsync(userId, settings))
                VoiceSettingsStore.Save(host, userId, settings);
        }

    }
}
