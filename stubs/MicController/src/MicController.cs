// Stand-in for the native exa::mic_controller library and the <Module> functions of the C++/CLI image that CLI.cs calls.
using System;

namespace exa
{
    /// <summary>
    /// The native microphone controller: whether it is stopped and whether it has been destroyed.
    /// </summary>
    public struct mic_controller
    {
        public bool stopped;
        public bool destroyed;
    }
}

/// <summary>
/// Global functions of the native image (the decompiler's Module1).
/// </summary>
public static unsafe class Module1
{
    /// <summary>
    /// Shuts the controller down. Destroying a controller twice is a fault of the caller.
    /// </summary>
    public static void exa_mic_controller_destroy(exa.mic_controller* controller)
    {
        if (controller == null)
            throw new ArgumentNullException("controller");
        if (controller->destroyed)
            throw new InvalidOperationException("mic_controller destroyed twice");
        controller->stopped = true;
        controller->destroyed = true;
    }

    /// <summary>
    /// C++ delete. The stand-in controller lives in memory its creator owns, so nothing is freed.
    /// </summary>
    public static void delete(void* p)
    {
    }

    public static void exa_mic_controller_stop(exa.mic_controller* controller)
    {
        if (controller == null)
            throw new NullReferenceException("mic_controller is null");
        if (controller->destroyed)
            throw new InvalidOperationException("mic_controller already destroyed");
        controller->stopped = true;
    }

    /// <summary>
    /// std::_Xinvalid_argument: throws the invalid_argument error.
    /// </summary>
    public static void _Xstd_invalid_argument(uint handle)
    {
        throw new ArgumentException("invalid argument (0x" + handle.ToString("x8") + ")");
    }
}
