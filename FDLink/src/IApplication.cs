/*
 * Declares the late-bound COM entry point. Its Start and Connect methods both return the server
 * interface, and it also has two boolean startup options and a running check.
 */
using System;
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("B986D4BE-84FE-4050-A45A-A11FA0C868EF")]
    public interface IApplication
    {
        [DispId(1)]
        IApplicationServer Start();

        [DispId(2)]
        IApplicationServer Connect();

        [DispId(3)]
        Boolean HideUIOnStartup { get; set; }

        [DispId(4)]
        Boolean DisableAutoLogin { get; set; }

        [DispId(5)]
        bool IsRunning();
    }
}
