/*
 * Dispatch notifications carrying the identifier of a form that was shown or closed, at ids 1 and
 * 2.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("20F68B5D-0F0F-4EA8-9365-9DC0539389D6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFluencyFormFactoryEvents
    {
        [DispId(1)]
        void FormShown(FormIdentifier id);

        [DispId(2)]
        void FormClosed(FormIdentifier id);
    }
}
