using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using Microsoft.Win32;
using VALDATOR.ExaTrans.WinApp;

namespace ExaTrans.Tests.Engines
{
    /// <summary>
    /// What the engine tests share: the Dragon install key the editor looks for (in a registry of
    /// its own), the editor opened on study 1001 with the engine's launch fields, and a message
    /// pump while the stand-ins' events arrive.
    /// </summary>
    public sealed class EngineHarness : IDisposable
    {
        private const string DragonKey = "CLSID\\{dd100002-6205-11cf-ae61-0000e8a28647}";
        private readonly string registry = Path.Combine(Path.GetTempPath(), "exatrans-engines-registry-" + Guid.NewGuid().ToString("N"));
        private readonly string speechFile = Path.Combine(Path.GetTempPath(), "exatrans-engines-speech-" + Guid.NewGuid().ToString("N") + ".txt");

        public EngineHarness()
        {
            Exa = new ExaServerFixture();
            // The options are read-only fields the JIT folds into the methods that read them, so
            // they are set once, before any Dragon form runs: the mic on at load, the voice
            // menu, the player's mic switching and saving the profile at close.
            foreach (var option in new[] { "MicOn", "OpalCommands", "MicOnOff", "SaveDragonProfile" })
                typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Common.Options").GetField(option).SetValue(null, true);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            using (var key = Registry.ClassesRoot.CreateSubKey(DragonKey + "\\LocalServer32"))
                key.SetValue("", "natspeak.exe");
            Environment.SetEnvironmentVariable("STUB_SPEECH_FILE", speechFile);
        }

        public ExaServerFixture Exa { get; }

        /// <summary>The lines the speech stand-ins hear next, from the start.</summary>
        public void Say(params string[] lines)
        {
            File.WriteAllLines(speechFile, lines);
            var engine = typeof(AxDNSTools.AxDgnMicBtn).Assembly.GetType("AxDNSTools.DragonEngine");
            engine.GetField("speech", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, lines);
            engine.GetField("heard", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        }

        /// <summary>Opens the editor as the launch URL with these engine fields does.</summary>
        public ExaTx Open(string engineFields)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new ExaTx { rawUrl = Exa.LaunchUrl(1001, 501, 801, "DRFT").Replace("tag=other", engineFields) };
            form.Show();
            return form;
        }

        public static bool Pump(Func<bool> done, int milliseconds = 10000)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);

        public static TXTextControl.TextControl ReportEditor(ExaTx form) => Field<TXTextControl.TextControl>(form, "textControl1");

        public static string Status(ExaTx form) => Field<Label>(form, "lblStatus").Text;

        /// <summary>
        /// Sets an appSettings-backed option until disposed. Methods already compiled keep the
        /// value they were compiled with.
        /// </summary>
        public static IDisposable Option(string name, object value)
        {
            var field = typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Common.Options").GetField(name);
            var old = field.GetValue(null);
            field.SetValue(null, value);
            return new Restore(() => field.SetValue(null, old));
        }

        public static Button FindButton(Control parent, string text) =>
            parent.Controls.Cast<Control>().Select(c => c is Button b && b.Text == text ? b : FindButton(c, text)).FirstOrDefault(b => b != null);

        public void Dispose()
        {
            Registry.ClassesRoot.DeleteSubKeyTree(DragonKey, false);
            Environment.SetEnvironmentVariable("STUB_SPEECH_FILE", null);
            File.Delete(speechFile);
            Exa.Dispose();
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action undo;
            public Restore(Action undo) { this.undo = undo; }
            public void Dispose() => undo();
        }
    }
}
