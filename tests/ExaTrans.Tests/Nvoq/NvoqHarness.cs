using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using ExaTrans.Tests.Engines;
using VALDATOR.ExaTrans.WinApp;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace ExaTrans.Tests.Nvoq
{
    /// <summary>
    /// The Exa and nVoq stand-ins, the SpeechMike's button file, the editor opened in nVoq mode,
    /// and a small websocket peer of the test's own that plays the dictation service's part with
    /// the TEXT messages a test gives it.
    /// </summary>
    public sealed class NvoqHarness : IDisposable
    {
        private readonly Process nvoq;
        private readonly WebSocketServer peerServer;
        private WebSocket peerSocket;
        private readonly string work = Path.Combine(Path.GetTempPath(), "exatrans-nvoq-" + Guid.NewGuid().ToString("N"));

        public NvoqHarness()
        {
            Directory.CreateDirectory(work);
            // The microphones are set up once a process, by the first nVoq editor, so every
            // harness of the process shares one button file.
            File.AppendAllText(ButtonFile, string.Empty);
            Environment.SetEnvironmentVariable("STUB_SPEECHMIKE_FILE", ButtonFile);
            Exa = new ExaServerFixture();

            var dll = Path.Combine(RepoRoot(), "stubs", "NvoqServer", "bin", "Debug", "net10.0", "NvoqServer.dll");
            var ports = new int[2];
            nvoq = ExaServerFixture.StartStandIn(dll, p => $"--urls \"http://127.0.0.1:{p[0]};https://127.0.0.1:{p[1]}\"", ports);
            HttpPort = ports[0];
            HttpsPort = ports[1];

            PeerPort = ExaServerFixture.FreePort();
            peerServer = new WebSocketServer($"ws://127.0.0.1:{PeerPort}");
            peerServer.AddWebSocketService("/dictation", () => new Peer(this));
            peerServer.Start();
        }

        public ExaServerFixture Exa { get; }
        public int HttpPort { get; }
        public int HttpsPort { get; }
        public int PeerPort { get; }
        public static string ButtonFile { get; } = Path.Combine(Path.GetTempPath(), "exatrans-nvoq-speechmike-" + Process.GetCurrentProcess().Id + ".txt");

        static NvoqHarness()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(ButtonFile);
        }

        /// <summary>What the editor sent to the test's peer.</summary>
        public ConcurrentQueue<string> PeerReceived { get; } = new ConcurrentQueue<string>();

        public string NvoqFields =>
            $"tag=nvoq&nVoqUN=nvoquser&nVoqPass=nvoqpass&nVoqUrl=http://127.0.0.1:{HttpPort}/api&nVoqApiUrl=wss://127.0.0.1:{HttpsPort}/api/dictation";

        /// <summary>Opens the editor on study 1001 as an nVoq launch URL does.</summary>
        public ExaTx Open()
        {
            // The app has one editor; the microphone's buttons go to the one opened last.
            var microphone = typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Microphones.Microphone");
            foreach (var name in new[] { "ButtonPress", "ButtonRelease" })
                microphone.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            return EngineHarness.OnThisThread(() =>
            {
                var form = new ExaTx { rawUrl = Exa.LaunchUrl(1001, 501, 801, "DRFT").Replace("tag=other", NvoqFields) };
                form.Show();
                return form;
            });
        }

        /// <summary>
        /// Joins the open editor to the test's peer as its dictation socket, the way the record
        /// button joins it to the service.
        /// </summary>
        public WebSocket ConnectPeer(ExaTx form)
        {
            // One editor at a time talks to the peer.
            peerSocket?.Close();
            Pump(() => peerServer.WebSocketServices["/dictation"].Sessions.Count == 0, 3000);
            var socket = new WebSocket($"ws://127.0.0.1:{PeerPort}/dictation");
            socket.OnMessage += (EventHandler<MessageEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<MessageEventArgs>), form, "_webSocket_OnMessage");
            typeof(ExaTx).GetField("_webSocket", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, socket);
            socket.Connect();
            Pump(() => peerServer.WebSocketServices["/dictation"].Sessions.Count == 1, 3000);
            peerSocket = socket;
            return socket;
        }

        /// <summary>The peer sends a STABLETEXT or HYPOTHESISTEXT message, as the service does.</summary>
        public void Send(string kind, string text)
        {
            string json = "{\"apiVersion\":\"1.0\",\"method\":\"TEXT\",\"data\":{\"kind\":\"" + kind + "\",\"textDone\":false,\"text\":\"" + text +
                "\",\"substitutedText\":\"" + text + "\",\"markers\":[]}}";
            peerServer.WebSocketServices["/dictation"].Sessions.Broadcast(json);
        }

        /// <summary>A 16 kHz WAV of the phrase spoken by espeak-ng, as the microphone's sound.</summary>
        public string Speak(string phrase, string voice, int speed)
        {
            string raw = Path.Combine(work, Guid.NewGuid().ToString("N") + "-raw.wav");
            string wav = Path.Combine(work, Guid.NewGuid().ToString("N") + ".wav");
            Run("espeak-ng", $"-v {voice} -s {speed} -w \"{raw}\" \"{phrase}\"");
            Run("sox", $"\"{raw}\" -r 16000 -c 1 -b 16 \"{wav}\" pad 0.5 1");
            return wav;
        }

        public void PressButtons(params string[] lines) => File.AppendAllLines(ButtonFile, lines);

        public static bool Pump(Func<bool> done, int milliseconds = 10000) => EngineHarness.Pump(done, milliseconds);

        public static T Field<T>(object owner, string name) => EngineHarness.Field<T>(owner, name);

        public static void Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);

        /// <summary>Sets an appSettings-backed option until the result is disposed.</summary>
        public static IDisposable Option(string name, object value)
        {
            var field = typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Common.Options").GetField(name);
            var old = field.GetValue(null);
            field.SetValue(null, value);
            return new Restore(() => field.SetValue(null, old));
        }

        public static TXTextControl.TextControl ReportOf(ExaTx form) => EngineHarness.ReportEditor(form);

        public void Dispose()
        {
            peerSocket?.Close();
            peerServer.Stop();
            ExaServerFixture.Stop(nvoq);
            Exa.Dispose();
            Environment.SetEnvironmentVariable("STUB_MIC_WAV", null);
            Directory.Delete(work, true);
        }

        private static string RepoRoot()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "ExaTrans.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            return root ?? ".";
        }

        private static void Run(string program, string arguments)
        {
            using (var p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                if (p.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + arguments);
            }
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action undo;
            public Restore(Action undo) { this.undo = undo; }
            public void Dispose() => undo();
        }

        private sealed class Peer : WebSocketBehavior
        {
            private readonly NvoqHarness harness;

            public Peer(NvoqHarness harness)
            {
                this.harness = harness;
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (!e.IsBinary)
                    harness.PeerReceived.Enqueue(e.Data);
            }
        }
    }
}
