/*
 * Dispatch notification carrying the recognizer, user manager and user settings as IDispatch
 * objects, the same three kinds the login manager's getters return.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("9953BAFF-D007-4946-BD89-69C70C9B74DC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILoginManagerEvents
    {
        [DispId(1)]
        void CurrentProfileChanged(
            [In, MarshalAs(UnmanagedType.IDispatch)] Object recognizer,
            [In, MarshalAs(UnmanagedType.IDispatch)] Object userManager,
            [In, MarshalAs(UnmanagedType.IDispatch)] Object userSettings);
    }
}
