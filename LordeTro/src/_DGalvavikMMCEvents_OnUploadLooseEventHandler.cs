/*
 * Delegate for OnUploadLoose, id 14; it receives one short argument.
 */
namespace LordeTro
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public delegate void _DGalvavikMMCEvents_OnUploadLooseEventHandler(short bNewDictation);
}
