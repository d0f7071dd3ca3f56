using System;

namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    /// <summary>
    /// The button a microphone reports as pressed or released.
    /// </summary>
    internal class MicrophoneButtonEventArgs : EventArgs
    {
        public MicrophoneButtonEventArgs(MicrophoneButtons button)
        {
            Button = button;
        }

        public MicrophoneButtons Button { get; }
    }
}
