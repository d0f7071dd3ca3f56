/*
 * Dispatch interface exposing only the session identifier string of a registered text control.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("3693CFE0-C51F-430C-B491-C32CB57B7157")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITextControl
    {
        [DispId(1)]
        String GetSessionId();
    }
}
