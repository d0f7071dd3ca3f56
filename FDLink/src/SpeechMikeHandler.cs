/*
 * Its only constructor is internal and takes the ISpeechMikeHandler that every member then talks
 * to, so instances are built in code around an existing handler rather than created empty. Event
 * subscriptions go through run-time binding to the wrapped object's own events. Property reads and
 * writes pass straight through. Each device-info call builds a fresh wrapper. The two
 * IObjectSafety members are implemented explicitly and answered by a helper object the instance
 * owns.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    /// <summary>
    /// COM-visible wrapper for the handheld microphone. Calls and events are forwarded to the
    /// application's own handler, and device information comes back wrapped in SpeechMikeDeviceInfo.
    /// </summary>
    [GuidAttribute("CD5D0F51-AAE1-4FAC-B199-113045351B46")]
    [ProgIdAttribute("FDLink.SpeechMikeHandler")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ISpeechMikeHandlerEvents))]
    [ComVisible(true)]
    public class SpeechMikeHandler : StandardOleMarshalObject, ISpeechMikeHandler, IObjectSafety
    {
        /// <summary>
        /// Every member dereferences this field without a check, so the handler passed to the
        /// constructor must not be null.
        /// </summary>
        private ISpeechMikeHandler _impl;

        public event ButtonPressedEventHandler ButtonPressed
        {
            // Casting to dynamic binds the event at run time against the wrapped object's actual
            // type. That type must expose an accessible ButtonPressed event taking this delegate,
            // or the subscription throws a runtime binder exception.
            add { ((dynamic)_impl).ButtonPressed += value; }
            remove { ((dynamic)_impl).ButtonPressed -= value; }
        }

        public object OnButtonPressed
        {
            get { return _impl.OnButtonPressed; }
            set { _impl.OnButtonPressed = value; }
        }

        public event BarcodeScannedHandler BarcodeScanned
        {
            add { ((dynamic)_impl).BarcodeScanned += value; }
            remove { ((dynamic)_impl).BarcodeScanned -= value; }
        }

        public object OnBarcodeScanned
        {
            get { return _impl.OnBarcodeScanned; }
            set { _impl.OnBarcodeScanned = value; }
        }

        internal SpeechMikeHandler(ISpeechMikeHandler impl)
        {
            this._impl = impl;
        }

        public void SetLed(int indexOfLedToSet, SpeechMikeLedColor ledColor, SpeechMikeLedState ledState)
        {
            this._impl.SetLed(indexOfLedToSet, ledColor, ledState);
        }

        public void SetButtonPressLedState(SpeechMikeButton speechMikeButton, bool isToggleButton, int indexOfLedToSet, SpeechMikeLedColor ledColor, SpeechMikeLedState ledState)
        {
            this._impl.SetButtonPressLedState(speechMikeButton, isToggleButton, indexOfLedToSet, ledColor, ledState);
        }

        public ISpeechMikeDeviceInfo GetDeviceInfo()
        {
            var impl = this._impl.GetDeviceInfo();
            // A new wrapper is made on every call, so two calls return two distinct objects even
            // when the wrapped handler hands back the same one.
            return new SpeechMikeDeviceInfo(impl);
        }

        public ISpeechMikeDeviceInfo GetDeviceInfo2(bool useCachedValueIfNotNull)
        {
            // The cache flag is passed on unchanged; whether a cached value is used is decided by
            // the wrapped handler.
            var impl = this._impl.GetDeviceInfo2(useCachedValueIfNotNull);
            return new SpeechMikeDeviceInfo(impl);
        }

        #region IObjectSafety Members

        /// <summary>
        /// Created along with the handler and used only by the two explicit IObjectSafety members
        /// below.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        /// <summary>
        /// These are explicit interface implementations, so callers reach them only through an
        /// IObjectSafety reference, not on the class itself.
        /// </summary>
        long IObjectSafety.GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return _objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }

        #endregion
    }
}
