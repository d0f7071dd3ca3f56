using System;
using System.Collections.Generic;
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
            // The fixture's configuration turns on the Dragon options these tests run through.
            Exa = new ExaServerFixture();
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

        /// <summary>Opens the editor as the launch URL (study 1001's by default) with these engine fields does.</summary>
        public ExaTx Open(string engineFields, string launchUrl = null) => OnThisThread(() =>
        {
            var form = new ExaTx { rawUrl = (launchUrl ?? Exa.LaunchUrl(1001, 501, 801, "DRFT")).Replace("tag=other", engineFields) };
            form.Show();
            return form;
        });

        /// <summary>
        /// Runs start (e.g. making and showing an editor) with what it posts - a worker's
        /// completion, the speech stand-ins' events - sent to this thread, which Pump runs. Mono's
        /// WindowsFormsSynchronizationContext posts to one control, made on the thread that built
        /// the process's first control: in a full run another test's thread. Controls made
        /// meanwhile would put that context back.
        /// </summary>
        public static T OnThisThread<T>(Func<T> start)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            try
            {
                SynchronizationContext.SetSynchronizationContext(new ThisThread());
                return start();
            }
            finally
            {
                WindowsFormsSynchronizationContext.AutoInstall = true;
            }
        }

        /// <summary>
        /// Runs the action while answering every message box (and closing every other dialog)
        /// that opens meanwhile; returns what the boxes said or which forms opened.
        /// </summary>
        public static List<string> Answering(DialogResult answer, Action action)
        {
            var shown = new List<string>();
            var own = Application.OpenForms.Cast<Form>().ToList();
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !own.Contains(f)).ToList())
                {
                    shown.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box) ?? box.GetType().Name);
                    box.DialogResult = answer;
                    box.Close();
                }
            };
            closer.Start();
            try
            {
                action();
            }
            finally
            {
                closer.Stop();
            }
            return shown;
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

        /// <summary>A window message to a control, as the keyboard or mouse gives it.</summary>
        public static void Send(Control control, int msg, int wParam, System.Drawing.Point at = default(System.Drawing.Point))
        {
            var m = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)(at.Y << 16 | at.X));
            control.WindowTarget.OnMessage(ref m);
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

        private sealed class ThisThread : SynchronizationContext
        {
            private readonly Control marshal = new Control();
            public ThisThread() { marshal.CreateControl(); }
            public override void Post(SendOrPostCallback d, object state) => marshal.BeginInvoke(d, state);
            public override void Send(SendOrPostCallback d, object state) => marshal.Invoke(d, state);
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action undo;
            public Restore(Action undo) { this.undo = undo; }
            public void Dispose() => undo();
        }
    }
}
