namespace VALDATOR.ExaTrans.WinApp.Models
{
    /// <summary>
    /// What one microphone button does. Button is a MicrophoneButtons name and Action one of the
    /// action names ExaTx.MicrophoneButtonAction knows; Parameter is used by "Insert Text" only.
    /// </summary>
    public class ButtonMap
    {
        public string Button { get; set; }
        public string Action { get; set; }
        public string Parameter { get; set; }
    }
}
