// Stand-in for the Dragon NaturallySpeaking speech engine behind the AxDNSTools controls: it "hears" the lines of STUB_SPEECH_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DNSTools;

namespace AxDNSTools
{
    // One engine per process, as with Dragon. While the microphone is on, each line of the
    // speech file is heard in turn: a line equal to a command of an active voice menu is that
    // command, any other line is dictation for the active custom-dictation control.
    internal static class DragonEngine
    {
        // Time taken to say one line.
        private const int UtteranceMilliseconds = 1000;

        private static readonly object sync = new object();
        private static readonly List<AxDgnDictCustom> dictation = new List<AxDgnDictCustom>();
        private static readonly List<DgnVoiceMenu> menus = new List<DgnVoiceMenu>();
        private static string[] speech;
        private static int heard;
        private static bool listening;
        private static Thread listener;

        // The speaker (user profile) that is loaded; the microphone needs one.
        internal static string Speaker;

        internal static void Add(AxDgnDictCustom control)
        {
            lock (sync)
            {
                if (!dictation.Contains(control))
                    dictation.Add(control);
            }
        }

        internal static void Remove(AxDgnDictCustom control)
        {
            lock (sync) dictation.Remove(control);
        }

        internal static void Add(DgnVoiceMenu menu)
        {
            lock (sync) menus.Add(menu);
        }

        internal static void StartListening()
        {
            lock (sync)
            {
                if (Speaker == null)
                    throw new InvalidOperationException("The microphone cannot be turned on: no speaker is loaded.");
                listening = true;
                if (listener != null)
                    return;
                if (speech == null)
                    speech = ReadSpeech();
                listener = new Thread(Listen);
                listener.IsBackground = true;
                listener.Name = "Dragon stand-in listener";
                listener.Start();
            }
        }

        internal static void StopListening()
        {
            lock (sync) listening = false;
        }

        private static string[] ReadSpeech()
        {
            string path = Environment.GetEnvironmentVariable("STUB_SPEECH_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return new string[0];
            return File.ReadAllLines(path);
        }

        private static void Listen()
        {
            while (true)
            {
                Thread.Sleep(UtteranceMilliseconds);
                string utterance;
                lock (sync)
                {
                    if (!listening || heard >= speech.Length)
                    {
                        listener = null;
                        return;
                    }
                    utterance = speech[heard++].Trim();
                }
                if (utterance.Length > 0)
                    Hear(utterance);
            }
        }

        private static void Hear(string utterance)
        {
            AxDgnDictCustom target = null;
            lock (sync)
            {
                foreach (DgnVoiceMenu menu in menus)
                {
                    AxDgnVoiceCmd owner = (AxDgnVoiceCmd)menu.Owner;
                    if (!menu.Active || !owner.Registered)
                        continue;
                    VoiceCommand command = menu.Find(utterance);
                    if (command != null)
                    {
                        owner.Dispatch(() => owner.Recognize(command));
                        return;
                    }
                }
                foreach (AxDgnDictCustom control in dictation)
                {
                    if (control.Active && control.Registered)
                        target = control;
                }
            }
            // Dictation with no active target is not written anywhere, as with the real engine.
            if (target != null)
                target.Dispatch(() => target.Dictate(utterance));
        }

        // Spoken line breaks become the editor's line terminator.
        internal static string Format(string utterance, string lineTerminator)
        {
            if (string.Equals(utterance, "new line", StringComparison.OrdinalIgnoreCase))
                return lineTerminator;
            if (string.Equals(utterance, "new paragraph", StringComparison.OrdinalIgnoreCase))
                return lineTerminator + lineTerminator;
            return utterance;
        }
    }
}
