using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace FDLink
{
    /// <summary>
    /// To use this interface from JavaScript, first create the form factory and attach some JavaScript event handlers.
    /// 
    /// <code>
    /// var formFactory = new ActiveXObject("FDLink.FluencyFormFactory");
    /// formFactory.OnFormShown = function(id) {
    ///              document.getElementById("formWasShown").value = id;
    ///          };
    /// formFactory.OnFormClosed = function(id) {
    ///              document.getElementById("formWasClosed").value = id;
    ///          };
    /// </code>
    /// 
    /// Then, add event handlers for the events fired by each form object you create. In this example, simple showing and
    /// closing events will cause Internet Explorer to show an alert box.
    /// 
    /// <code>
    /// var wizard = formFactory.GetForm(IFluencyFormFactory.FormIdentifier_FDWIZARD);
    /// wizard.OnAction = function(e){ alert(e.ActionName); };
    /// wizard.OnAttributeChanged = function(e){ alert(e.AttributeValue.toString()); };
    /// 
    /// var alert = formFactory.ShowForm(IFluencyFormFactory.FormIdentifier_ALERTBOX);
    /// alert.OnLabelClicked = function() {
    ///              alert.Closed = true;
    ///          };
    /// </code>
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B5DFD6B9-39A8-418E-8349-4A90F2A62155")]
    [ProgId("FDLink.FluencyFormFactory")]
    [ComSourceInterfaces(typeof(IFluencyFormFactoryEvents))]
    public class FluencyFormFactory : StandardOleMarshalObject, IFluencyFormFactory, IObjectSafety
    {

        /// <summary>
        /// Internal, so only this assembly can build the wrapper over a given impl, and impl is not
        /// checked for null; a null impl fails on first member access.
        /// </summary>
        internal FluencyFormFactory(IFluencyFormFactory impl)
        {
            this._impl = impl;
        }

        /// <summary>
        /// For script that creates the factory by its ProgId: connects to the running application
        /// through Application.Connect and wraps its form factory. With no available application,
        /// Connect returns null and the creation fails.
        /// </summary>
        public FluencyFormFactory()
            : this(new Application().Connect().GetFormFactory())
        {
        }

        private IFluencyFormFactory _impl;


        /// <summary>
        /// One helper per wrapper, so safety options set through one instance do not reach another.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        #region IFluencyFormFactory Members

        /// <summary>
        /// Subscriptions go through a dynamic call because the wrapped object's event is bound at
        /// run time; if _impl has no such event, a RuntimeBinderException is thrown on add or
        /// remove.
        /// </summary>
        public event FormShownEventHandler FormShown
        {
            add
            {
                ((dynamic)_impl).FormShown += value;
            }

            remove
            {
                ((dynamic)_impl).FormShown -= value;
            }
        }

        /// <summary>
        /// Script assigns a function object here, and the value is passed straight to the wrapped
        /// factory, so notification comes from _impl rather than from this wrapper.
        /// </summary>
        public object OnFormShown
        {
            get
            {
                return _impl.OnFormShown;
            }
            set
            {
                _impl.OnFormShown = value;
            }
        }

        public event FormClosedEventHandler FormClosed
        {
            add
            {
                ((dynamic) _impl).FormClosed += value;
            }

            remove
            {
                ((dynamic) _impl).FormClosed -= value;
            }
        }

        public object OnFormClosed
        {
            get
            {
                return _impl.OnFormClosed;
            }
            set
            {
                _impl.OnFormClosed = value;
            }
        }

        public IFluencyForm GetForm(FormIdentifier id)
        {
            // Each call wraps the result in a new FluencyForm, so repeated calls for the same id
            // never return the same wrapper instance.
            return new FluencyForm(_impl.GetForm(id));
        }

        public IFluencyForm ShowForm(FormIdentifier id)
        {
            return new FluencyForm(_impl.ShowForm(id));
        }


        #endregion

        /// <summary>
        /// Safety queries are handed to a shared helper, so what the object reports to the browser
        /// for scripting is decided there and not in this class.
        /// </summary>
        long IObjectSafety.GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return _objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }
    }
}
