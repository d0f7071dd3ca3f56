/*
 * Contract for a dictation microphone that raises button press and release events and connect and
 * disconnect events. It maps buttons to button kinds, gives a name and accepts a status, and
 * implementers must be disposable.
 */
using System;

namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    interface IMicrophone : IDisposable
    {
        event EventHandler<MicrophoneButtonEventArgs> ButtonPress;
        event EventHandler<MicrophoneButtonEventArgs> ButtonRelease;

        event EventHandler DeviceConnected;
        event EventHandler DeviceDisconnected;

        string FamilyName { get; }

        MicrophoneButtonTypes GetButtonType(MicrophoneButtons button);

        string GetName();

        void SetStatus(MicrophoneStatus status);
    }
}
