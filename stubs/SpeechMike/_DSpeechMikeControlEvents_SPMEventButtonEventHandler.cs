using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// Receives the id of the device and the event that happened on it.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [TypeIdentifier("90d8c17a-63dc-489c-9742-0eaa2f48d236", "PIA.SpMikeCtrl._DSpeechMikeControlEvents_SPMEventButtonEventHandler")]
    public delegate void _DSpeechMikeControlEvents_SPMEventButtonEventHandler([In] int lDeviceID, [In] spmControlDeviceEvent EventId);
}
