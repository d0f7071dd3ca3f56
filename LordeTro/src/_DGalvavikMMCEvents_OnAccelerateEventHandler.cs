/*
 * Parameterless delegate for OnAccelerate; ComVisible(false) keeps it out of COM.
 */
namespace LordeTro
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DGalvavikMMCEvents_OnAccelerateEventHandler();
}
