/*
 * Delegate for the Load event; its short result goes back to the control.
 */
namespace LordeTro
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate short _DGalvavikMMCEvents_LoadEventHandler(bool bRecord, ref sbyte cServerAddress, ref sbyte cFileName);
}
