namespace LordeTro
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event interface of the coclass; _DGalvavikMMCEvents_EventProvider advises the control's
    /// connection point for it through its add_/remove_ methods.
    /// </summary>
    [ComEventInterface(typeof(_DGalvavikMMCEvents), typeof(_DGalvavikMMCEvents_EventProvider)), ComVisible(false)]
    public interface _DGalvavikMMCEvents_Event
    {
    }
}
