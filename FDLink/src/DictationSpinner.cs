/*
 * Exposes a wrapped dictation spinner to COM clients under its own ProgID, forwarding its single
 * SetEnabled call to the object from ApplicationServer.GetDictationSpinner.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    /// <summary>
    /// ClassInterface None exposes only IDictationSpinner and IObjectSafety to COM, with no
    /// automatic class interface.
    /// </summary>
    [GuidAttribute("DF86970A-0729-487C-8019-DEE25B550DDD")]
    [ProgIdAttribute("FDLink.DictationSpinner")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class DictationSpinner : StandardOleMarshalObject, IDictationSpinner, IObjectSafety
    {
        private IDictationSpinner _impl;

        /// <summary>
        /// Created only by ApplicationServer.GetDictationSpinner. impl is not checked for null.
        /// </summary>
        internal DictationSpinner(IDictationSpinner impl)
        {
            this._impl = impl;
        }

        /// <summary>
        /// The flag is passed through unchanged; no state is kept here.
        /// </summary>
        public void SetEnabled(bool value)
        {
            this._impl.SetEnabled(value);
        }

        #region IObjectSafety Members

        /// <summary>
        /// Each instance gets its own helper. Both explicit IObjectSafety members below forward
        /// their arguments to it and return its result.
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
