/*
 * Exposes login, logout and access to the recognizer, user manager and user settings to COM
 * clients by forwarding every call unchanged to an inner ILoginManager supplied at construction.
 * The wrapper keeps no state of its own besides that implementation and a separate
 * IObjectSafetyImpl, so any required order of calls, such as logging in before asking for a
 * recognizer, is whatever the inner implementation demands. Event subscriptions and the
 * OnCurrentProfileChanged value are both passed through to the same inner object, so both ways of
 * hearing about profile changes are handled there.
 */
using log4net;
using Microsoft.Win32;

using System;
using System.Runtime.InteropServices;



namespace FDLink
{
    /// <summary>
    /// ClassInterfaceType.None means COM sees only the implemented interfaces, not a generated
    /// class interface. ComSourceInterfaces publishes ILoginManagerEvents as the outgoing event
    /// interface, and COM event sinks are matched by member name to events on this class.
    /// StandardOleMarshalObject routes calls from other apartments through the standard OLE
    /// marshaler.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("5C9E4606-FE8E-413F-972E-D8F753B18EEE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("FDLink.LoginManager")]
    [ComSourceInterfaces(typeof(ILoginManagerEvents))]
    public class LoginManager : StandardOleMarshalObject, ILoginManager, IObjectSafety
    {
        /// <summary>
        /// Set once by the constructor and never reassigned; every member dereferences it without a
        /// null check, so it must be non-null.
        /// </summary>
        private ILoginManager _impl;

        public event CurrentProfileChangedEventHandler CurrentProfileChanged
        {
            // The dynamic cast binds to the event on the runtime type of _impl, so a missing or
            // mismatched event only surfaces as a binder exception at subscribe or unsubscribe
            // time, not at compile time.
            add { ((dynamic)_impl).CurrentProfileChanged += value; }
            remove { ((dynamic)_impl).CurrentProfileChanged -= value; }
        }

        /// <summary>
        /// Typed as object, so any value a COM client assigns is passed through unchecked; storing
        /// and invoking it is left to the inner implementation.
        /// </summary>
        public object OnCurrentProfileChanged
        {
            get { return _impl.OnCurrentProfileChanged; }
            set { _impl.OnCurrentProfileChanged = value; }
        }

        /// <summary>
        /// Each wrapper owns a separate instance, created before the constructor body runs.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        /// <summary>
        /// Internal, so there is no public parameterless constructor and COM clients cannot create
        /// this class directly; code in this assembly wraps an existing implementation.
        /// </summary>
        internal LoginManager(ILoginManager impl)
        {
            _impl = impl;
        }

        /// <summary>Quick login</summary>
        /// <param name="username">User's Dragon Server username</param>
        /// <param name="password">User's Dragon Server password</param>
        public void Login(string username, string password)
        {
            _impl.Login(username, password);
        }

        /// <summary>Advanced login - Dragon Enterprise tenant and Dragon Server cluster can be specified.</summary>
        /// <param name="username">User's Dragon Server username</param>
        /// <param name="password">User's Dragon Server password</param>
        /// <param name="account">User's Dragon Enterprise tenant</param>
        /// <param name="baseEndpoint">Dragon Server cluster endpoint (may be null or empty)</param>
        /// <param name="cdsHome">Path to enterprise voice folder (may be null or empty)</param>
        public void LoginAdvanced(string username, string password, string account, string baseEndpoint, string cdsHome)
        {
            _impl.LoginAdvanced(username, password, account, baseEndpoint, cdsHome);
        }

        /// <summary>Quick login with non-default author_oid</summary>
        /// <param name="username">User's Dragon Server username</param>
        /// <param name="password">User's Dragon Server password</param>
        /// <param name="authorOID">Author_oid for signing dictations</param>
        public void LoginForSpeaker(string username, string password, string authorOID)
        {
            _impl.LoginForSpeaker(username, password, authorOID);
        }


        /// <summary>Advanced login - Dragon Enterprise tenant, Dragon Server cluster, and author_oid can all be specified.</summary>
        /// <param name="username">User's Dragon Server username</param>
        /// <param name="password">User's Dragon Server password</param>
        /// <param name="account">User's Dragon Enterprise tenant</param>
        /// <param name="baseEndpoint">Dragon Server cluster endpoint (may be null or empty)</param>
        /// <param name="cdsHome">Path to enterprise voice folder (may be null or empty)</param>
        /// <param name="authorOID">Author_oid for signing dictations.</param>
        public void LoginForSpeakerAdvanced(string username, string password, string account, string baseEndpoint, string cdsHome, string authorOID)
        {
            _impl.LoginForSpeakerAdvanced(username, password, account, baseEndpoint, cdsHome, authorOID);
        }

        /// <summary>Logs out the current user.</summary>
        public void Logout()
        {
            _impl.Logout();
        }

        /// <summary>Returns the current recognizer.</summary>
        public object GetRecognizer()
        {
            return _impl.GetRecognizer();
        }

        /// <summary>Returns the user manager.</summary>
        public object GetUserManager()
        {
            return _impl.GetUserManager();
        }

        /// <summary>
        /// Forwards like the other getters; the result is typed object, so COM clients receive it
        /// as a VARIANT.
        /// </summary>
        public object GetUserSettings()
        {
            return _impl.GetUserSettings();
        }

        /// <summary>
        /// The explicit implementation keeps both IObjectSafety methods off the class's public
        /// surface, so they are reachable only through the interface; their results come straight
        /// from IObjectSafetyImpl.
        /// </summary>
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
