/*
 * Exposes a form to COM clients as a thin wrapper that holds no state of its own beyond two
 * helpers. Every event, callback property and method is passed straight to the inner IFluencyForm
 * supplied at construction. The two IObjectSafety calls go to a separate IObjectSafetyImpl
 * instead.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    /// <summary>
    /// ComSourceInterfaces publishes IFluencyFormEvents as the event source for COM clients.
    /// ClassInterfaceType.None means clients reach members only through the interfaces listed on
    /// the class.
    /// </summary>
    [Guid("F615051A-26AC-42A2-8A22-AD516CCCCC36"),
     ProgId("FDLink.FluencyForm"),
     ComVisible(true),
     ClassInterface(ClassInterfaceType.None),
     ComSourceInterfaces(typeof(IFluencyFormEvents))]
    public class FluencyForm : StandardOleMarshalObject, IFluencyForm, IObjectSafety
    {
        #region Fields

        private IFluencyForm _impl;

        #endregion

        #region COM Exposed Events

        public event ShownEventHandler Shown
        {
            // The dynamic cast resolves the event at runtime against the concrete type of _impl,
            // so subscribing throws if that type has no matching Shown event.
            add { ((dynamic)_impl).Shown += value; }
            remove { ((dynamic)_impl).Shown -= value; }
        }

        /// <summary>
        /// The callback object lives on _impl, so reads and writes here see exactly what the inner
        /// form holds.
        /// </summary>
        public object OnShown
        {
            get { return _impl.OnShown; }
            set { _impl.OnShown = value; }
        }

        public event ClosedEventHandler Closed
        {
            add { ((dynamic)_impl).Closed += value; }
            remove { ((dynamic)_impl).Closed -= value; }
        }

        public object OnClosed
        {
            get { return _impl.OnClosed; }
            set { _impl.OnClosed = value; }
        }

        public event StateChangedEventHandler StateChanged
        {
            add { ((dynamic)_impl).StateChanged += value; }
            remove { ((dynamic)_impl).StateChanged -= value; }
        }

        public object OnStateChanged
        {
            get { return _impl.OnStateChanged; }
            set { _impl.OnStateChanged = value; }
        }

        #endregion

        #region IObjectSafety Implementation

        /// <summary>
        /// Each wrapper gets its own safety helper, so options set on one form do not affect
        /// another.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        #endregion

        #region Constructors

        /// <summary>
        /// With only an internal constructor, instances are created inside this assembly. A null
        /// impl makes every member throw on first use.
        /// </summary>
        internal FluencyForm(IFluencyForm impl)
        {
            _impl = impl;
        }

        #endregion

        #region COM Exposed Methods

        public FormIdentifier GetId()
        {
            return _impl.GetId();
        }

        public void Show()
        {
            _impl.Show();
        }

        public void Hide()
        {
            _impl.Hide();
        }

        public void Close()
        {
            _impl.Close();
        }

        public void SetLeftPosition(int left)
        {
            _impl.SetLeftPosition(left);
        }

        public void SetTopPosition(int top)
        {
            _impl.SetTopPosition(top);
        }

        public int GetLeftPosition()
        {
            return _impl.GetLeftPosition();
        }

        public int GetTopPosition()
        {
            return _impl.GetTopPosition();
        }

        #endregion

        #region IObjectSafety Members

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
