/*
 * Dispatch interface to show or hide the control bar, optionally without activating it, and to get
 * it as a form.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("5960BBDB-F99F-4857-8C63-B919DF9C505B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IControlBar
    {
        [DispId(1)]
        void Show();

        [DispId(2)]
        void Hide();

        [DispId(3)]
        IFluencyForm GetForm();

        [DispId(4)]
        void ShowWithoutActivating();
    }
}
