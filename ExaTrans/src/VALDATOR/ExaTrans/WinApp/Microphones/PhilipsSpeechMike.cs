/*
 * Adapts the microphone SDK control to IMicrophone: connection events from the control become
 * DeviceConnected and DeviceDisconnected, its button events are decoded by enum name into
 * ButtonPress or ButtonRelease with an app button, and SetStatus drives the LEDs. The constructor
 * wires every handler and then initializes the control. The device id seen most recently, from a
 * connection or a button event, is the one GetName asks the control about.
 */
using PIA.SpMikeCtrl;
using System;

namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    /// <summary>
    /// A Philips SpeechMike through the SpeechMike SDK control. Its family name is the one the
    /// "PhilipsSpeechMike" button maps of the user settings are looked up by.
    /// </summary>
    internal class PhilipsSpeechMike : IMicrophone
    {
        private readonly SpeechMikeControl control = new SpeechMikeControl();
        /// <summary>
        /// Stays 0 until the control reports a device, so GetName before that asks for id 0.
        /// </summary>
        private int deviceId;

        public PhilipsSpeechMike()
        {
            control.SPMEventDeviceConnected += id =>
            {
                deviceId = id;
                DeviceConnected?.Invoke(this, EventArgs.Empty);
            };
            control.SPMEventDeviceDisconnected += id => DeviceDisconnected?.Invoke(this, EventArgs.Empty);
            control.SPMEventButton += OnButton;
            // The handlers are attached before Initialize, so any event the control raises once it
            // starts already has somewhere to go.
            control.Initialize();
        }

        public event EventHandler<MicrophoneButtonEventArgs> ButtonPress;
        public event EventHandler<MicrophoneButtonEventArgs> ButtonRelease;
        public event EventHandler DeviceConnected;
        public event EventHandler DeviceDisconnected;

        public string FamilyName => "PhilipsSpeechMike";

        public MicrophoneButtonTypes GetButtonType(MicrophoneButtons button)
        {
            // Only None is unknown; every named button is reported as a plain button.
            return button == MicrophoneButtons.None ? MicrophoneButtonTypes.Unknown : MicrophoneButtonTypes.Button;
        }

        public string GetName() => control.GetDeviceName(deviceId);

        /// <summary>
        /// The record LED is red while recording and blinks while paused, the play LED is green
        /// while playing; stopped turns every LED off.
        /// </summary>
        public void SetStatus(MicrophoneStatus status)
        {
            // All LEDs are switched off first, so the previous status never stays lit; Stopped and
            // any other unlisted status end here with every LED off.
            control.SetLED(spmLEDColor.spmLEDRed, spmLEDState.spmAllLEDsOff);
            switch (status)
            {
                case MicrophoneStatus.Recording:
                    control.SetLED(spmLEDColor.spmLEDRed, spmLEDState.spmLEDOn);
                    break;
                case MicrophoneStatus.Paused:
                    control.SetLED(spmLEDColor.spmLEDRed, spmLEDState.spmLEDBlinkSlow);
                    break;
                case MicrophoneStatus.Playing:
                    control.SetLED(spmLEDColor.spmLEDGreen, spmLEDState.spmLEDOn);
                    break;
            }
        }

        public void Dispose()
        {
            control.Dispose();
        }

        /// <summary>
        /// Each device event is a button's Pressed value or its Released value (one higher).
        /// Buttons the app has no name for are ignored.
        /// </summary>
        private void OnButton(int lDeviceID, spmControlDeviceEvent eventId)
        {
            // A button event also updates the id, so GetName follows the device that was used
            // last.
            deviceId = lDeviceID;
            string name = eventId.ToString();
            bool pressed = name.EndsWith("Pressed");
            // Events that are neither a press nor a release return here without raising anything.
            if (!pressed && !name.EndsWith("Released"))
            {
                return;
            }

            MicrophoneButtons button;
            // Skips the first three characters and drops the suffix; a 16-character name ending in
            // "Pressed" gives 16 - 3 - 7 = 6 characters, for example "Record".
            switch (name.Substring(3, name.Length - 3 - (pressed ? "Pressed" : "Released").Length))
            {
                case "Record": button = MicrophoneButtons.Record; break;
                case "Play": button = MicrophoneButtons.Play; break;
                case "Stop": button = MicrophoneButtons.Stop; break;
                case "FastForward": button = MicrophoneButtons.FastForward; break;
                // The control's names differ from the app's here and for EOL, so they are mapped
                // rather than parsed.
                case "FastRewind": button = MicrophoneButtons.Rewind; break;
                case "Insert": button = MicrophoneButtons.Insert; break;
                case "EOL": button = MicrophoneButtons.Eol; break;
                case "Command": button = MicrophoneButtons.Command; break;
                case "Instruction": button = MicrophoneButtons.Instruction; break;
                case "Function1": button = MicrophoneButtons.Function1; break;
                case "Function2": button = MicrophoneButtons.Function2; break;
                case "Function3": button = MicrophoneButtons.Function3; break;
                case "Function4": button = MicrophoneButtons.Function4; break;
                default: return;
            }

            var args = new MicrophoneButtonEventArgs(button);
            if (pressed)
            {
                ButtonPress?.Invoke(this, args);
            }
            else
            {
                ButtonRelease?.Invoke(this, args);
            }
        }
    }
}
