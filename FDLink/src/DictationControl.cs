/*
 * Exposes a wrapped dictation control to COM clients. It forwards enabling, target window
 * selection and the correction dialog request unchanged to the object from
 * ApplicationServer.GetDictationControl.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [GuidAttribute("7E434454-7340-4308-B5D7-F06C79062F90")]
    [ProgIdAttribute("FDLink.DictationControl")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class DictationControl : StandardOleMarshalObject, IDictationControl, IObjectSafety
    {
        private IDictationControl _impl;

        /// <summary>
        /// Created only by ApplicationServer.GetDictationControl. impl is not checked for null.
        /// </summary>
        internal DictationControl(IDictationControl impl)
        {
            this._impl = impl;
        }

        public void SetEnabled(bool enabled)
        {
            this._impl.SetEnabled(enabled);
        }

        /// <summary>
        /// The window handle travels as a 32-bit int and is passed on as given. SetTargetWindow2
        /// also passes a control identifier within that window.
        /// </summary>
        public void SetTargetWindow(int windowHandle)
        {
            this._impl.SetTargetWindow(windowHandle);
        }

        public void SetTargetWindow2(int windowHandle, string controlId)
        {
            this._impl.SetTargetWindow2(windowHandle, controlId);
        }

        /// <summary>
        /// Forwarded as is; no target state is kept in this wrapper.
        /// </summary>
        public void ClearTargetWindow()
        {
            this._impl.ClearTargetWindow();
        }

        public void ShowCorrectionDialog()
        {
            this._impl.ShowCorrectionDialog();
        }

        /// <summary>
        /// Unlike the other getters in these wrappers, the inner object is returned directly rather
        /// than wrapped in an FDLink class.
        /// </summary>
        public ITextControlServer GetTextControlServer()
        {
            return this._impl.GetTextControlServer();
        }

        #region IObjectSafety Members

        /// <summary>
        /// Per-instance helper that the explicit IObjectSafety members forward to.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        long IObjectSafety.GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return this._objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }

        #endregion
    }
}
