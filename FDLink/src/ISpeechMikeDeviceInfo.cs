/*
 * Dispatch interface of device properties: connected flag, serial number, model number and
 * firmware version. Every property has a setter, so COM clients can write them as well as read
 * them.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("AA5E1F2C-3E1C-4020-B93C-80E8F1BC4829")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISpeechMikeDeviceInfo
    {
        [DispId(1)]
        bool Connected { get; set; }

        [DispId(2)]
        String SerialNumber { get; set; }

        [DispId(3)]
        int ModelNumber { get; set; }

        [DispId(4)]
        String FirmwareVersion { get; set; }
    }
}
