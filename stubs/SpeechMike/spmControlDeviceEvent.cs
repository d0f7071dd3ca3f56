using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// Each button has a Pressed value and its Released value one higher, so the numbers must match
    /// the device exactly.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [Guid("196CD9BE-01C4-4ECD-B3A4-5D855EFCF6EB")]
    [TypeIdentifier("90d8c17a-63dc-489c-9742-0eaa2f48d236", "PIA.SpMikeCtrl.spmControlDeviceEvent")]
    public enum spmControlDeviceEvent
    {
        spmNoEvent = 0,
        spmCmdError = 1,
        spmStopPressed = 2,
        spmStopReleased = 3,
        spmPlayPressed = 4,
        spmPlayReleased = 5,
        spmRecordPressed = 6,
        spmRecordReleased = 7,
        spmInsertPressed = 8,
        spmInsertReleased = 9,
        spmEOLPressed = 10,
        spmEOLReleased = 11,
        spmFastRewindPressed = 12,
        spmFastRewindReleased = 13,
        spmFastForwardPressed = 14,
        spmFastForwardReleased = 15,
        spmPriorityPressed = 16,
        spmPriorityReleased = 17,
        spmCommandPressed = 18,
        spmCommandReleased = 19,
        spmPlayStopTogglePressed = 20,
        spmPlayStopToggleReleased = 21,
        spmTriggerPressed = 22,
        spmTriggerReleased = 23,
        /// <summary>
        /// The values jump here and the menu entries below are lower, so do not renumber them by
        /// position.
        /// </summary>
        spmInstructionPressed = 42,
        spmInstructionReleased = 43,
        spmFunction1Pressed = 44,
        spmFunction1Released = 45,
        spmFunction2Pressed = 46,
        spmFunction2Released = 47,
        spmFunction3Pressed = 48,
        spmFunction3Released = 49,
        spmFunction4Pressed = 50,
        spmFunction4Released = 51,
        spmMenuUpPressed = 34,
        spmMenuUpReleased = 35,
        spmMenuDownPressed = 36,
        spmMenuDownReleased = 37,
        spmMenuPressed = 38,
        spmMenuReleased = 39,
        spmSmart1Pressed = 52,
        spmSmart1Released = 53,
        spmSmart2Pressed = 54,
        spmSmart2Released = 55,
        spmProgrammable1Pressed = 56,
        spmProgrammable1Released = 57,
        spmSmart3Pressed = 58,
        spmSmart3Released = 59
    }
}
