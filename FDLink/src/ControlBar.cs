/*
 * Forwards show, hide and form requests to a wrapped control bar object obtained from
 * ApplicationServer.GetControlBar, exposing it to COM clients under its own ProgID.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [GuidAttribute("A604102A-BC13-4C85-8DAC-1517EE240AA7")]
    [ProgIdAttribute("FDLink.ControlBar")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ControlBar : StandardOleMarshalObject, IControlBar, IObjectSafety
    {
        private IControlBar _impl;

        /// <summary>
        /// Stored without a null check, and every forwarding member depends on it.
        /// </summary>
        internal ControlBar(IControlBar impl)
        {
            this._impl = impl;
        }

        public void Show()
        {
            this._impl.Show();
        }

        public void ShowWithoutActivating()
        {
            this._impl.ShowWithoutActivating();
        }

        public void Hide()
        {
            this._impl.Hide();
        }

        /// <summary>
        /// A new FluencyForm wrapper is built on every call around whatever the inner object
        /// returns.
        /// </summary>
        public IFluencyForm GetForm()
        {
            return new FluencyForm(this._impl.GetForm());
        }

        #region IObjectSafety Members

        /// <summary>
        /// Per-instance helper that both IObjectSafety members forward to.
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
