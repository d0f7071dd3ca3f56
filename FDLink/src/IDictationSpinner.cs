/*
 * Dispatch interface with one call that turns the spinner on or off.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("AF58CEF0-02DD-4D9E-A010-4EC9D22DA23F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDictationSpinner
    {
        [DispId(1)]
        void SetEnabled(bool enabled);
    }
}
