// Stand-in for Nuance's DS360 SpeechKit (Nuance.SpeechAnywhere): the shared session that records and recognizes.
using System;
using System.Collections.Generic;
using System.Threading;
using Nuance.SpeechAnywhere.Custom;
using Nuance.SpeechAnywhere.Enumerators;

namespace Nuance.SpeechAnywhere.Session
{
    public delegate void RecordingStarted();

    public delegate void RecordingStopped();

    // One speech session per process. Recognition here is the playback of the lines of
    // STUB_SPEECH_FILE: recording starts, each line is recognized in turn, recording stops.
    public static class SharedSession
    {
        // Pause before each recognized line, standing in for the time the user speaks.
        private const int UtteranceMilliseconds = 500;

        private static readonly object sync = new object();
        private static SessionState state = SessionState.Closed;
        private static int generation;

        public static event RecordingStarted RecordingStarted;

        public static event RecordingStopped RecordingStopped;

        internal static bool IsOpen
        {
            get { lock (sync) return state != SessionState.Closed; }
        }

        /// <summary>
        /// Only the user and application names are checked here, and organizationToken and
        /// partnerGuid are ignored, whereas the real SpeechAnywhere session passes them to the
        /// Nuance service to log the user on.
        /// </summary>
        public static void Open(string userName, string organizationToken, string partnerGuid, string applicationName)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("A user name is required.", nameof(userName));
            if (string.IsNullOrEmpty(applicationName))
                throw new ArgumentException("An application name is required.", nameof(applicationName));
            lock (sync)
            {
                if (state == SessionState.Closed)
                    state = SessionState.Open;
            }
        }

        public static void Close()
        {
            lock (sync)
            {
                state = SessionState.Closed;
                generation++;
            }
        }

        internal static void StartDictation(VuiController controller, IList<string> utterances)
        {
            int mine;
            lock (sync) mine = ++generation;
            Thread worker = new Thread(() => Dictate(controller, utterances, mine));
            worker.IsBackground = true;
            worker.Name = "SpeechAnywhere session";
            worker.Start();
        }

        private static bool IsCurrent(int mine)
        {
            lock (sync) return generation == mine && state != SessionState.Closed;
        }

        private static void Dictate(VuiController controller, IList<string> utterances, int mine)
        {
            if (utterances.Count == 0 || !IsCurrent(mine))
                return;
            lock (sync) state = SessionState.Recording;
            controller.Post(() => RecordingStarted?.Invoke());
            foreach (string utterance in utterances)
            {
                Thread.Sleep(UtteranceMilliseconds);
                if (!IsCurrent(mine))
                    break;
                controller.Deliver(utterance);
            }
            lock (sync)
            {
                if (state == SessionState.Recording)
                    state = SessionState.Open;
            }
            controller.Post(() => RecordingStopped?.Invoke());
        }
    }
}

namespace Nuance.SpeechAnywhere.Enumerators
{
    internal enum SessionState
    {
        Closed,
        Open,
        Recording
    }
}
