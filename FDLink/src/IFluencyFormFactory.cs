/*
 * Dispatch interface that gets or shows a form by its identifier and returns the form interface.
 * It also has two untyped properties at ids 100 and 101.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("622FA557-7000-4FC5-A140-8405989EAB6F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFluencyFormFactory
    {
        [DispId(1)]
        IFluencyForm GetForm(FormIdentifier id);

        [DispId(2)]
        IFluencyForm ShowForm(FormIdentifier id);

        [DispId(100)]
        Object OnFormShown { get; set; }

        [DispId(101)]
        Object OnFormClosed { get; set; }
    }
}
