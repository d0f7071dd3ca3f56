/*
 * Dispatch notifications for a device button press or release, with an optional device name, and
 * for a barcode scanned on a numbered device.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("3081AE45-A0B8-4591-8D1A-991591020852")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISpeechMikeHandlerEvents
    {
        [DispId(1)]
        void ButtonPressed(SpeechMikeButton key, bool isReleased, string optionalRecordingDeviceName);

        [DispId(2)]
        void BarcodeScanned(int deviceId, string barcode);
    }
}
