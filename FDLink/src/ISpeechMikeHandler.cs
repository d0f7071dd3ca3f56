/*
 * Declares LED colour and state values and the device button codes, then the dispatch interface
 * that drives LEDs and returns device info. Button codes run from 101 to 118, with None as 0.
 * These numbers cross COM, so renumbering changes what clients send and receive.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    public enum SpeechMikeLedColor
    {
        Green = 0,
        Red = 1,
        Blue = 2
    }

    [ComVisible(true)]
    public enum SpeechMikeLedState
    {
        Off = 0,
        BlinkSlow = 1,
        BlinkFast = 2,
        On = 3,
        AllOff = 101 // special value used to turn off *all* leds on device.
    }

    [ComVisible(true)]
    public enum SpeechMikeButton {
        None = 0,
        Play = 101,
        Stop = 102,
        PlayStopToggle = 103,
        Overwrite = 104,
        FwdStart = 105,
        FwdStop = 106,
        RwdStart = 107,
        RwdStop = 108,
        Record = 109,
        EOL = 110,
        F1 = 111,
        F2 = 112,
        F3 = 113,
        F4 = 114,
        Command = 115,
        Instr = 116,
        VolumeUp = 117,
        VolumeDown = 118
    }

    [ComVisible(true)]
    [Guid("6D2713D9-3858-4744-8D5F-60DC6F43F716")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISpeechMikeHandler
    {
        [DispId(1)]
        void SetLed(int indexOfLedToSet, SpeechMikeLedColor ledColor, SpeechMikeLedState ledState);

        /// <summary>
        /// Ties an LED setting to a button, with a flag for toggle buttons; index, colour and state
        /// take the same values as SetLed.
        /// </summary>
        [DispId(2)]
        void SetButtonPressLedState(SpeechMikeButton speechMikeButton, bool isToggleButton, int indexOfLedToSet, SpeechMikeLedColor ledColor, SpeechMikeLedState ledState);

        [DispId(3)]
        ISpeechMikeDeviceInfo GetDeviceInfo();

        [DispId(4)]
        ISpeechMikeDeviceInfo GetDeviceInfo2(bool useCachedValueIfNotNull);

        /// <summary>
        /// These untyped properties at ids 100 and 101 match by name the button-pressed and
        /// barcode-scanned notifications.
        /// </summary>
        [DispId(100)]
        Object OnButtonPressed { get; set; }

        [DispId(101)]
        Object OnBarcodeScanned { get; set; }
    }
}
