// Stand-in for Nuance's DS360 SpeechKit (Nuance.SpeechAnywhere.WindowsForms): the shared speech bar.
using System;
using System.Drawing;

namespace Nuance.SpeechAnywhere.WindowsForms.SpeechBar
{
    // The floating speech bar of the session. The stand-in has no bar window; it keeps where the
    // bar is to appear.
    public static class SharedSpeechBar
    {
        internal static Point InitialPosition { get; private set; }
        internal static bool KeepOnScreen { get; private set; }
        internal static bool Remember { get; private set; }

        public static void SetInitialPosition(int x, int y, bool keepOnScreen, bool remember)
        {
            InitialPosition = new Point(x, y);
            KeepOnScreen = keepOnScreen;
            Remember = remember;
        }
    }
}
