/*
 * Identifies microphone buttons by role. None comes first, so it is 0 and the value of any unset
 * field.
 */
namespace VALDATOR.ExaTrans.WinApp.Microphones
{
    internal enum MicrophoneButtons
    {
        None,

        Play,
        Pause,
        Stop,
        Record,
        FastForward,
        Rewind,
        SeekStart,
        SeekEnd,
        Command,
        Eol,
        Function1,
        Function2,
        Function3,
        Function4,
        Insert,
        Instruction
    }
}
