/*
 * States passed to IMicrophone.SetStatus; Stopped is 0, the default.
 */
namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    internal enum MicrophoneStatus
    {
        Stopped,
        Playing,
        Paused,
        Recording
    }
}
