// Stand-in for the native Nuance capture engine types (Nuance::Capture::Internal) that the FendaVik wrapper links against.
namespace Nuance.Capture.Internal
{
    /// <summary>
    /// Native player engine; the wrapper only holds a pointer to it.
    /// </summary>
    public struct IPlayer
    {
    }

    /// <summary>
    /// Native recorder engine; the wrapper only holds a pointer to it.
    /// </summary>
    public struct IRecorder
    {
    }

    public enum State
    {
        Closed,
        Stopped,
        Playing,
        Recording,
        Rewinding,
        Winding,
        VAStopped,
        Pause
    }

    public enum Quality
    {
        OK,
        TooNoisy,
        TooSoft,
        TooLoud
    }

    public enum AudioFormat
    {
        AudioFormatSpeex16kHz16bitMono,
        AudioFormatPCM16kHz16bitMono,
        AudioFormatPCM
    }

    public enum Environment
    {
        Local,
        Citrix,
        RDS,
        VMware
    }

    public enum LogLevel
    {
        Error,
        Warning,
        Info,
        Trace,
        None
    }

    public enum RetError
    {
        NoError,
        UnspecifiedError,
        InvalidArgument,
        OutOfMemory,
        OutOfDiskspace,
        DeviceNotOpen,
        DeviceNotClosed,
        RealTimeViolation,
        InternalAudioError,
        InternalMixerError,
        FileNotFound,
        ConversionError,
        NotSupported,
        ProcedureNotFound,
        FailureActionStopped,
        RecordingDeviceInUse,
        PlaybackDeviceInUse,
        NotSupportedByAudioDevice,
        AudioDeviceNotAvailable
    }

    public enum DeviceParam
    {
        VadAlwaysOff
    }
}
