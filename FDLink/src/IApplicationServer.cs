/*
 * Late-bound COM interface that hands out the other service interfaces and reports the application
 * state. Those services are the control bar, login, specialties, forms, dictation control, spinner
 * and device handler; the interface can also ask the application to exit. The untyped OnExiting
 * property uses dispatch id 100, apart from the method ids 1 to 9, and its name matches the
 * Exiting notification.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [Guid("7CCEB274-2124-412B-8CE1-EC67561C45E1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IApplicationServer
    {
        [DispId(1)]
        ApplicationState GetApplicationState();

        [DispId(2)]
        IControlBar GetControlBar();

        [DispId(3)]
        ILoginManager GetLoginManager();

        [DispId(4)]
        ISpecialtyManager GetSpecialtyManager();

        [DispId(5)]
        IFluencyFormFactory GetFormFactory();

        [DispId(6)]
        IDictationControl GetDictationControl();

        [DispId(7)]
        IDictationSpinner GetDictationSpinner();

        [DispId(8)]
        ISpeechMikeHandler GetSpeechMikeHandler();

        [DispId(9)]
        void Exit();

        [DispId(100)]
        Object OnExiting { get; set; }
    }
}
