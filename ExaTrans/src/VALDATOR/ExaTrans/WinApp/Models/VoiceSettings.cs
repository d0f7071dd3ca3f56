namespace VALDATOR.ExaTrans.WinApp.Models
{
    /// <summary>
    /// The voice preferences as stored on the server or in the local store. Every value may be
    /// missing (null), so UserSettings.LoadAsync can take each one from the next source.
    /// </summary>
    public class VoiceSettings
    {
        public bool? HoldToRecord { get; set; }
        public bool? KeepDelimiters { get; set; }
        public ButtonMapSet[] MicrophoneButtonMaps { get; set; }
        public bool? PinHypothesis { get; set; }
        public bool? ReplaceEntireWord { get; set; }
        public bool? ShowEnableApprovals { get; set; }
        public bool? ShowHypothesis { get; set; }
        public string Theme { get; set; }
    }
}
