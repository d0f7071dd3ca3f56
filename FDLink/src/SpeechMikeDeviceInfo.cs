/*
 * Presents connection state, serial number, model number and firmware version of a device to COM
 * clients as read-write properties, each backed directly by an inner ISpeechMikeDeviceInfo. Reads
 * and writes go straight through, so wrappers sharing one implementation show the same values.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [GuidAttribute("E828B3F0-F114-473D-A6A0-B913CF9D6C0C")]
    [ProgId("FDLink.SpeechMikeDeviceInfo")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SpeechMikeDeviceInfo : StandardOleMarshalObject, ISpeechMikeDeviceInfo, IObjectSafety
    {
        private ISpeechMikeDeviceInfo _impl;

        /// <summary>
        /// The wrapper holds no copies; each getter reads the current value from _impl, and each
        /// setter writes there immediately.
        /// </summary>
        public bool Connected
        {
            get { return _impl.Connected; }
            set { _impl.Connected = value; }
        }

        public string SerialNumber
        {
            get { return _impl.SerialNumber; }
            set { _impl.SerialNumber = value; }
        }

        public int ModelNumber
        {
            get { return _impl.ModelNumber; }
            set { _impl.ModelNumber = value; }
        }

        public string FirmwareVersion
        {
            get { return _impl.FirmwareVersion; }
            set { _impl.FirmwareVersion = value; }
        }

        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();
        
        /// <summary>
        /// Internal and unchecked, so instances are created inside this assembly around a non-null
        /// implementation.
        /// </summary>
        internal SpeechMikeDeviceInfo(ISpeechMikeDeviceInfo impl)
        {
            _impl = impl;
        }

        long IObjectSafety.GetInterfaceSafetyOptions(ref System.Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return _objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref System.Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }
    }
}
