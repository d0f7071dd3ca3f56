// Stand-in for the Philips SpeechMike SDK control (PIA.SpMikeCtrl): one SpeechMike whose button presses are the lines of the file named by STUB_SPEECHMIKE_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// With STUB_SPEECHMIKE_FILE set, a device (id 1) is connected after Initialize. The file is
    /// read as it grows, one line at a time: "Record down" / "Record up" press and release a button
    /// (the names of spmControlDeviceEvent: Record, Play, Stop, Insert, EOL, FastForward,
    /// FastRewind, Command, Instruction, Function1..4, ...), "wait 500" pauses 500 ms before the
    /// next line. Lines already in the file when Initialize runs are played too.
    /// </summary>
    public class SpeechMikeControl : IDisposable
    {
        private const int DeviceId = 1;
        private readonly Dictionary<spmLEDColor, spmLEDState> leds = new Dictionary<spmLEDColor, spmLEDState>();
        private Thread reader;
        private volatile bool disposed;

        public event _DSpeechMikeControlEvents_SPMEventButtonEventHandler SPMEventButton;
        public event _DSpeechMikeControlEvents_SPMEventDeviceConnectedEventHandler SPMEventDeviceConnected;
        public event _DSpeechMikeControlEvents_SPMEventDeviceDisconnectedEventHandler SPMEventDeviceDisconnected;

        public void Initialize()
        {
            string path = Environment.GetEnvironmentVariable("STUB_SPEECHMIKE_FILE");
            if (string.IsNullOrEmpty(path) || reader != null)
                return;
            reader = new Thread(() => Read(path)) { IsBackground = true, Name = "SpeechMike buttons" };
            reader.Start();
        }

        public string GetDeviceName(int lDeviceID) => lDeviceID == DeviceId ? "SpeechMike" : null;

        /// <summary>
        /// Lights one LED; spmAllLEDsOff turns every LED off whatever the colour.
        /// </summary>
        public void SetLED(spmLEDColor color, spmLEDState state)
        {
            lock (leds)
            {
                if (state == spmLEDState.spmAllLEDsOff)
                    leds.Clear();
                else
                    leds[color] = state;
            }
        }

        public spmLEDState GetLED(spmLEDColor color)
        {
            lock (leds)
                return leds.TryGetValue(color, out spmLEDState state) ? state : spmLEDState.spmLEDOff;
        }

        public void Dispose()
        {
            disposed = true;
        }

        private void Read(string path)
        {
            // The device shows up a moment after Initialize, as a plugged-in one would.
            Thread.Sleep(100);
            SPMEventDeviceConnected?.Invoke(DeviceId);
            long position = 0;
            string partial = string.Empty;
            while (!disposed)
            {
                string text = string.Empty;
                try
                {
                    if (File.Exists(path))
                    {
                        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            if (stream.Length < position)
                                position = 0;
                            stream.Position = position;
                            text = new StreamReader(stream).ReadToEnd();
                            position = stream.Length;
                        }
                    }
                }
                catch (IOException)
                {
                }

                partial += text;
                int end;
                while (!disposed && (end = partial.IndexOf('\n')) >= 0)
                {
                    string line = partial.Substring(0, end).Trim();
                    partial = partial.Substring(end + 1);
                    Play(line);
                }
                Thread.Sleep(100);
            }
            SPMEventDeviceDisconnected?.Invoke(DeviceId);
        }

        private void Play(string line)
        {
            string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 2)
                return;
            if (words[0].Equals("wait", StringComparison.OrdinalIgnoreCase))
            {
                if (int.TryParse(words[1], out int ms))
                    Thread.Sleep(ms);
                return;
            }
            string suffix = words[1].Equals("down", StringComparison.OrdinalIgnoreCase) ? "Pressed"
                : words[1].Equals("up", StringComparison.OrdinalIgnoreCase) ? "Released" : null;
            if (suffix != null && Enum.TryParse("spm" + words[0] + suffix, true, out spmControlDeviceEvent e))
                SPMEventButton?.Invoke(DeviceId, e);
        }
    }
}
