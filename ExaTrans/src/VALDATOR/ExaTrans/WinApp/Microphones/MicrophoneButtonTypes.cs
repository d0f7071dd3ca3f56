/*
 * Kinds of physical control a button can be; Unknown is 0, the default.
 */
namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    internal enum MicrophoneButtonTypes
    {
        Unknown,

        Button,
        Slider,
        Toggle
    }
}
