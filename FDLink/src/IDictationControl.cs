/*
 * Dispatch interface that enables dictation and sets or clears the target window, given as an
 * integer handle. It also shows a correction dialog and returns the text-control server.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("05327685-6269-499C-9E8E-E6D96520235C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDictationControl
    {
        [DispId(1)]
        void SetEnabled(bool enabled);

        [DispId(2)]
        void SetTargetWindow(int windowHandle);

        // added in 8.0.4
        [DispId(6)]
        void SetTargetWindow2(int windowHandle, string controlId);

        [DispId(3)]
        void ClearTargetWindow();

        [DispId(4)]
        void ShowCorrectionDialog();

        [DispId(5)]
        ITextControlServer GetTextControlServer();
    }
}
