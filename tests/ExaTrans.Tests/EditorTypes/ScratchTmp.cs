using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Models;
using Xunit;
using Xunit.Abstractions;

namespace ExaTrans.Tests.EditorTypes
{
    [Collection("Editor")]
    public class ScratchTmp : IClassFixture<ExaServerFixture>
    {
        private readonly ITestOutputHelper o;
        public ScratchTmp(ExaServerFixture exa, ITestOutputHelper o) { this.o = o; }

        static object F(object x, string n) => x.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(x);

        [Fact]
        public void Control()
        {
            var asm = typeof(ExaTx).Assembly;
            var usType = asm.GetType("VALDATOR.ExaTrans.WinApp.UserSettings.UserSettings");
            var us = Activator.CreateInstance(usType, true);
            ((System.Threading.Tasks.Task)usType.GetMethod("LoadAsync").Invoke(us, new object[] { new VALDATOR.ExaTrans.WinApp.Exa.ExaClient("http://127.0.0.1:1", "x", "y", "z"), "scratch-host", 1L })).Wait();
            var ctlType = asm.GetType("VALDATOR.ExaTrans.WinApp.UserSettings.UserSettingsControl");
            var ctl = (UserControl)Activator.CreateInstance(ctlType, true);
            var form = new Form { Width = 900, Height = 800 };
            ctl.Dock = DockStyle.Fill; form.Controls.Add(ctl);
            ctlType.GetProperty("Theme").SetValue(ctl, null);
            ctlType.GetProperty("Type").SetValue(ctl, null);
            ctlType.GetProperty("UserSettings").SetValue(ctl, null);
            var changes = new System.Collections.Generic.List<string>();
            var clicks = new System.Collections.Generic.List<string>();
            var changeEv = ctlType.GetEvent("Change");
            var clickEv = ctlType.GetEvent("ButtonClick");
            EventHandler<EventArgs> dummy = null;
            changeEv.AddMethod.Invoke(ctl, new object[] { Delegate.CreateDelegate(changeEv.EventHandlerType, new Rec(changes, "SettingName"), typeof(Rec).GetMethod("On")) });
            clickEv.AddMethod.Invoke(ctl, new object[] { Delegate.CreateDelegate(clickEv.EventHandlerType, new Rec(clicks, "Command"), typeof(Rec).GetMethod("On")) });
            ctlType.GetProperty("UserSettings").SetValue(ctl, us);
            ctlType.GetProperty("Type").SetValue(ctl, "nVoq");
            var th = asm.GetType("VALDATOR.ExaTrans.WinApp.Theme"); var dict = (System.Collections.IDictionary)th.GetField("StandardThemes").GetValue(null); ctlType.GetProperty("Theme").SetValue(ctl, dict["Dark"]);
            form.Show();
            Application.DoEvents();
            var all = Flatten(ctl).ToList();
            foreach (var b in all.OfType<Button>()) { o.WriteLine("button " + b.Text); b.PerformClick(); }
            var cb = all.OfType<CheckBox>().First(); o.WriteLine("cb " + cb.Text + " " + cb.Checked); cb.Checked = !cb.Checked;
            o.WriteLine("Hold now " + usType.GetProperty("HoldToRecord").GetValue(us));
            var combos = all.OfType<ComboBox>().ToList();
            o.WriteLine("combos " + combos.Count + " theme combo=" + combos[0].SelectedItem);
            combos[0].SelectedItem = "Dark";
            o.WriteLine("Theme now " + usType.GetProperty("Theme").GetValue(us));
            combos[1].SelectedItem = "Insert Text";
            var tb = all.OfType<TextBox>().First(); o.WriteLine("tb enabled " + tb.Enabled);
            tb.Focus(); tb.Text = "no change"; combos[1].Focus(); Application.DoEvents();
            var maps = (ButtonMapSet[])usType.GetProperty("MicrophoneButtonMaps").GetValue(us);
            o.WriteLine($"map0 {maps[0].ButtonMaps[0].Button} {maps[0].ButtonMaps[0].Action} '{maps[0].ButtonMaps[0].Parameter}'");
            o.WriteLine("changes: " + string.Join(",", changes));
            o.WriteLine("clicks: " + string.Join(",", clicks));
            o.WriteLine("backcolor " + cb.BackColor);
            ctlType.GetProperty("Type").SetValue(ctl, "dragon");
            o.WriteLine("dragon buttons: " + string.Join(",", Flatten(ctl).OfType<Button>().Select(b => b.Text)));
            for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(50); } Process.Start("import", "-window root /tmp/usc.png").WaitForExit();
            form.Close();
        }

        public class Rec { System.Collections.Generic.List<string> l; string p; public Rec(System.Collections.Generic.List<string> l, string p) { this.l = l; this.p = p; }
            public void On(object s, EventArgs e) { l.Add((string)e.GetType().GetProperty(p).GetValue(e) + (p == "Command" ? "/" + e.GetType().GetProperty("Engine").GetValue(e) : "")); } }

        static System.Collections.Generic.IEnumerable<Control> Flatten(Control c) { foreach (Control x in c.Controls) { yield return x; foreach (var y in Flatten(x)) yield return y; } }

        [Fact]
        public void Subs()
        {
            var dll = "/work/main/stubs/NvoqServer/bin/Debug/net10.0/NvoqServer.dll";
            var port = 5391;
            var p = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = System.IO.Path.GetDirectoryName(dll) });
            try
            {
                Thread.Sleep(4000);
                new nVoqApiCall().SetnVoqParams("nvoquser", "nvoqpass", $"http://127.0.0.1:{port}/api");
                var api = new nVoqApiCall();
                var r = api.SaveSubstitutions(new System.Collections.Generic.List<nVoqModel> { new nVoqModel { original = "see tee", replacement = "CT" } }, true, 0, "");
                o.WriteLine("add " + r.StatusCode + " " + r.content);
                var f = new Substitutions();
                o.WriteLine("disposed " + f.IsDisposed);
                f.Show(); Application.DoEvents();
                var grid = (DataGridView)F(f, "dgvSubstitutions");
                o.WriteLine("rows " + grid.Rows.Count + " cols " + string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => c.Name + ":" + c.Visible)));
                foreach (DataGridViewRow row in grid.Rows) o.WriteLine(row.Cells["original"].Value + " -> " + row.Cells["replacement"].Value + " #" + row.Cells["id"].Value);
                typeof(Substitutions).GetMethod("dgvSubstitutions_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { grid, new DataGridViewCellEventArgs(2, 0) });
                o.WriteLine("after edit: " + ((TextBox)F(f, "txtOriginal")).Text + " / " + ((Button)F(f, "btnSave")).Text);
                var list = api.GetSubstitutions("");
                r = api.SaveSubstitutions(new System.Collections.Generic.List<nVoqModel> { new nVoqModel { id = list.Last().id } }, true, 2, "");
                o.WriteLine("del " + r.StatusCode + " left " + api.GetSubstitutions("").Count);
                f.Close();
                new nVoqApiCall().SetnVoqParams("nvoquser", "wrong", $"http://127.0.0.1:{port}/api");
                var t = new Thread(() => { var g = new Substitutions(); o.WriteLine("unauth disposed " + g.IsDisposed); });
                t.SetApartmentState(ApartmentState.STA); t.Start();
                Thread.Sleep(3000);
                new nVoqApiCall().SetnVoqParams("nvoquser", "nvoqpass", $"http://127.0.0.1:{port}/api");
                try { var v = new VocabularyList(); o.WriteLine("vocab ok " + v.IsDisposed); } catch (Exception ex) { o.WriteLine("vocab " + ex.GetType().Name + " " + ex.StackTrace.Split('\n')[0]); }
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList()) o.WriteLine("open form: " + open.Text);
            }
            finally { p.Kill(); }
        }
    }
}
