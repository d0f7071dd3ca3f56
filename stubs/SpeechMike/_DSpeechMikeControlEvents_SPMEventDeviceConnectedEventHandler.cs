using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// Receives the id of the device that was connected.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [TypeIdentifier("90d8c17a-63dc-489c-9742-0eaa2f48d236", "PIA.SpMikeCtrl._DSpeechMikeControlEvents_SPMEventDeviceConnectedEventHandler")]
    public delegate void _DSpeechMikeControlEvents_SPMEventDeviceConnectedEventHandler([In] int lDeviceID);
}
