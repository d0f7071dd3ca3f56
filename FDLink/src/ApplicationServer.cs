/*
 * Wraps the COM server object that Application.Connect finds and exposes it to COM clients under
 * its own ProgID. Calls are forwarded to the wrapped object. Each Get method wraps the returned
 * inner object in a new FDLink wrapper on every call, so repeated calls give distinct wrapper
 * instances.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    /// <summary>
    /// ComSourceInterfaces publishes IApplicationServerEvents as the event source that COM clients
    /// can sink.
    /// </summary>
    [Guid("57A53CCD-5672-49D9-9A7F-92AB3388EECE")]
    [ProgIdAttribute("FDLink.ApplicationServer")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfacesAttribute(typeof(IApplicationServerEvents))]
    [ComVisible(true)]
    public class ApplicationServer : StandardOleMarshalObject, IApplicationServer, IObjectSafety
    {
        private IApplicationServer _impl;

        public event ExitingEventHandler Exiting
        {
            // dynamic binds add and remove at run time against the wrapped COM object, so the
            // handler is attached there rather than stored here. A binding failure surfaces as a
            // runtime exception.
            add { ((dynamic)_impl).Exiting += value; }
            remove { ((dynamic)_impl).Exiting -= value; }
        }

        /// <summary>
        /// Passes straight through to the wrapped object; no value is kept here.
        /// </summary>
        public object OnExiting
        {
            get { return _impl.OnExiting; }
            set { _impl.OnExiting = value; }
        }

        /// <summary>
        /// The wrapped object is stored unchecked, and every member dereferences it.
        /// </summary>
        internal ApplicationServer(IApplicationServer impl)
        {
            this._impl = impl;
        }

        public ApplicationState GetApplicationState()
        {
            return this._impl.GetApplicationState();
        }

        public IControlBar GetControlBar()
        {
            return new ControlBar(this._impl.GetControlBar());
        }

        public ILoginManager GetLoginManager()
        {
            return new LoginManager(this._impl.GetLoginManager());
        }

        public ISpecialtyManager GetSpecialtyManager()
        {
            return new SpecialtyManager(this._impl.GetSpecialtyManager());
        }

        public IFluencyFormFactory GetFormFactory()
        {
            return new FluencyFormFactory(this._impl.GetFormFactory());
        }

        public IDictationControl GetDictationControl()
        {
            return new DictationControl(this._impl.GetDictationControl());
        }

        public IDictationSpinner GetDictationSpinner()
        {
            return new DictationSpinner(this._impl.GetDictationSpinner());
        }

        public ISpeechMikeHandler GetSpeechMikeHandler()
        {
            return new SpeechMikeHandler(this._impl.GetSpeechMikeHandler());
        }

        public void Exit()
        {
            this._impl.Exit();
        }


        #region IObjectSafety Members

        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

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
