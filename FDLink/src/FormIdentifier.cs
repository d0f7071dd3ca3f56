/*
 * Gives each form a fixed number that crosses COM through the form factory and its events.
 * Explicit values leave 5, 7, 13 and 20 unused, and inserting a member shifts every implicit
 * number after it.
 */
using System.Runtime.InteropServices;

namespace FDLink
{
    [ComVisible(true)]
    public enum FormIdentifier
    {
        NA, // N/A
        SignIn,
        ChangePass,
        Formatting,
        ProfileTraining,
        AppHandlers = 6,
        Commands = 8,
        Specialties,
        Words,
        Abbreviations,
        MicSelect,
        About = 14,
        Splash,
        Feedback,
        Shortcuts,
        InitialSetup,
        SpeechBox,
        ManageDeviceButtonMappings = 21,
        RecordForTranscription,
        SendToTranscription,
        SystemCheckWindow
    }
}
