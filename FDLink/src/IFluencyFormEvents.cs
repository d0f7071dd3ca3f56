/*
 * Argument-less dispatch notifications for one form (shown, closed, state changed) at ids 1 to 3.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("80F4B1E0-8C78-41E9-8D0B-BC8A7208ED7C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFluencyFormEvents
    {
        [DispId(1)]
        void Shown();

        [DispId(2)]
        void Closed();

        [DispId(3)]
        void StateChanged();
    }
}
