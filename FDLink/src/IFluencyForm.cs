/*
 * Dispatch interface for one form: its identifier, show, hide and close, and getters and setters
 * for left and top position. Hide uses id 8 out of order. The untyped properties at ids 100 to 102
 * match by name the Shown, Closed and StateChanged notifications.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("5CEE8D8F-8BF7-4B9A-A180-459CB8025D24")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFluencyForm
    {
        [DispId(1)]
        FormIdentifier GetId();

        [DispId(2)]
        void Show();

        [DispId(8)]
        void Hide();

        [DispId(3)]
        void Close();

        [DispId(4)]
        void SetLeftPosition(int left);

        [DispId(5)]
        void SetTopPosition(int top);

        [DispId(6)]
        int GetLeftPosition();

        [DispId(7)]
        int GetTopPosition();

        [DispId(100)]
        Object OnShown { get; set; }

        [DispId(101)]
        Object OnClosed { get; set; }

        [DispId(102)]
        Object OnStateChanged { get; set; }
    }
}
