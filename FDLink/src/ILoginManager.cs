/*
 * Dispatch interface for signing in and out and for reaching the objects behind the current
 * profile. The login variants add account and endpoint settings, a speaker identifier, or both;
 * dispatch id 8 combines both. The untyped property at id 100 matches the profile-changed
 * notification by name.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("5B010750-3C2B-4F9C-B752-27855E2A7958")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILoginManager
    {
        [DispId(1)]
        void Login(String username, String password);

        [DispId(2)]
        void LoginAdvanced(String username, String password, String account, String baseEndpoint, String cdsHome);

        [DispId(3)]
        void LoginForSpeaker(String username, String password, String authorOID);

        [DispId(4)]
        void Logout();

        /// <summary>
        /// MarshalAs IDispatch hands the object to COM callers as a late-bound IDispatch pointer
        /// rather than IUnknown.
        /// </summary>
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetRecognizer();

        [DispId(6)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetUserManager();

        [DispId(7)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetUserSettings();

        [DispId(8)] // Added in 8.0.12
        void LoginForSpeakerAdvanced(String username, String password, String account, String baseEndpoint, String cdsHome, String authorOID);

        [DispId(100)]
        Object OnCurrentProfileChanged { get; set; }
    }
}
