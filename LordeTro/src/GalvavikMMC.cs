namespace LordeTro
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Coclass interface: carries the dispatch interface's GUID, and creating it makes a
    /// GalvavikMMCClass.
    /// </summary>
    [ComImport, Guid("5A45C449-ECA1-473C-BBFC-E035BFD3E484"), CoClass(typeof(GalvavikMMCClass))]
    public interface GalvavikMMC : _DGalvavikMMC, _DGalvavikMMCEvents_Event
    {
    }
}
