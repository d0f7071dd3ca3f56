/*
 * Dispatch interface that registers a text control under a name and returns it, and that checks
 * for or fetches a control by its session id.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("70329307-CA1C-4ADC-A845-20E3056D990A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITextControlServer
    {
        [DispId(1)]
        ITextControl RegisterTextControl(string name);

        [DispId(2)]
        bool IsTextControlRegistered(string sessionId);

        [DispId(3)]
        ITextControl GetTextControl(String sessionId);
    }
}
