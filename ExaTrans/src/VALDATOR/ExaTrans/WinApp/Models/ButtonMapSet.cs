namespace VALDATOR.ExaTrans.WinApp.Models
{
    /// <summary>
    /// The button maps of one microphone family ("Generic", "PhilipsSpeechMike"); the family name
    /// must match the FamilyName the device reports.
    /// </summary>
    public class ButtonMapSet
    {
        public string MicrophoneFamilyName { get; set; }
        public ButtonMap[] ButtonMaps { get; set; }
    }
}
