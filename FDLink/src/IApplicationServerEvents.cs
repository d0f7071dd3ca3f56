/*
 * Dispatch interface with one argument-less Exiting notification at dispatch id 1.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("D2F90B7C-4600-4F1E-85CD-09C36E4A0E1E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IApplicationServerEvents
    {
        [DispId(1)]
        void Exiting();
    }
}
