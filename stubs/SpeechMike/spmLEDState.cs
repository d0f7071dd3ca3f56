using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// Off through On take 0 to 3 implicitly; the value that turns all lights off is set apart at
    /// 101.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [Guid("B6DDF747-DCA1-46E0-9301-06FE82D4F2D3")]
    [TypeIdentifier("90d8c17a-63dc-489c-9742-0eaa2f48d236", "PIA.SpMikeCtrl.spmLEDState")]
    public enum spmLEDState
    {
        spmLEDOff,
        spmLEDBlinkSlow,
        spmLEDBlinkFast,
        spmLEDOn,
        spmAllLEDsOff = 101
    }
}
