using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// Order gives the values 0, 1, 2; reordering changes what the device receives.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [Guid("BF161793-A7E8-4982-8B2E-B1743978598C")]
    [TypeIdentifier("90d8c17a-63dc-489c-9742-0eaa2f48d236", "PIA.SpMikeCtrl.spmLEDColor")]
    public enum spmLEDColor
    {
        spmLEDGreen,
        spmLEDRed,
        spmLEDBlue
    }
}
