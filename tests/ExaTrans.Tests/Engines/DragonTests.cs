/*
 * Tests the Dragon path of the editor form, which is opened with tag=dragon. The tests cover
 * loading the speaker, binding the dictation control to the report editor and turning the mic on,
 * and ignoring dictation into a read-only report. They also cover fetching and using the user's
 * voice commands, moving the mic with the player's RECORDING and STOPPED messages, opening the
 * engine's dialogs from the Options tab, and releasing the engine on close. Each test queues its
 * phrases with Say before opening, since the mic is already on once the form has loaded. The
 * static command table on ExaTx is cleared in the constructor so that no test inherits another
 * test's commands.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxDNSTools;
using DNSTools;
using VALDATOR.ExaTrans.WinApp;
using Xunit;
using static ExaTrans.Tests.Engines.EngineHarness;

namespace ExaTrans.Tests.Engines
{
    [Collection("Editor")]
    public class DragonTests : IClassFixture<EngineHarness>
    {
        private const string Dragon = "tag=dragon&username=drsmith";
        private readonly EngineHarness engines;

        public DragonTests(EngineHarness engines)
        {
            this.engines = engines;
            // myCommands is static and outlives each form; without this the AllKeys check in the
            // commands test would also see entries from earlier tests.
            ExaTx.myCommands.Clear();
        }

        /// <summary>
        /// The per-user commands file sits beside the application assembly. The commands test
        /// deletes it first, which forces the first launch to fetch it.
        /// </summary>
        private static string CommandsFile => Path.Combine(Path.GetDirectoryName(typeof(ExaTx).Assembly.Location), "drsmith-mycommands.xml");

        /// <summary>
        /// Waits until the status text names the loaded Dragon user. Tests that touch the engine's
        /// controls call this first, so they do not read them before loading finishes.
        /// </summary>
        private static bool Loaded(ExaTx form) => Pump(() => Status(form).StartsWith("Dragon User"));

        [Fact]
        public void LoadDragonSelectsTheUserBindsTheEditorAndTurnsTheMicOn()
        {
            engines.Say();
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                Assert.Equal("Dragon User: drsmith Successfully Loaded", Status(form));
                Assert.Equal("drsmith", Field<string>(form, "dgnSpeakerLoaded"));
                var dictation = Field<AxDgnDictCustom>(form, "axDgnDictCustom1");
                Assert.True(dictation.Active);
                // The dictation control writes into the report editor's window, so the two are
                // compared by window handle.
                Assert.Equal(ReportEditor(form).Handle.ToInt32(), dictation.HwndEditor);
                Assert.Equal(DgnMicStateConstants.dgnmicOn, Field<AxDgnMicBtn>(form, "axDgnMicBtn1").MicState);
                Assert.Equal("Dragon Mic On", Field<Label>(form, "lblDgnMicStatus").Text);
                form.Close();
            }
        }

        [Fact]
        public void DictationGoesIntoAnEditableReportButNotAnApprovedOne()
        {
            engines.Say("heart size is normal");
            using (var form = engines.Open(Dragon))
            {
                // The first phrase is placed after the IMPRESSION: heading of the report the form
                // opens with.
                Assert.True(Pump(() => ReportEditor(form).Text.EndsWith("IMPRESSION: heart size is normal")));
                // Read-and-select mode makes the editor non-editable, as an approved report is,
                // before the second phrase is queued.
                ReportEditor(form).EditMode = TXTextControl.EditMode.ReadAndSelect;
                engines.Say("stable");
                // Turning the mic on again lets the engine deliver "stable". The condition below
                // never holds, so the call just waits out its full 2000 timeout before the text is
                // checked.
                Field<AxDgnMicBtn>(form, "axDgnMicBtn1").MicState = DgnMicStateConstants.dgnmicOn;
                Pump(() => false, 2000);
                // The text still ends with the first phrase, so the second phrase was not inserted
                // into the read-only report.
                Assert.EndsWith("heart size is normal", ReportEditor(form).Text);
                form.Close();
            }
        }

        [Fact]
        public void VoiceCommandsInsertTheServersMacrosAndSelectTheNextField()
        {
            // With no commands file present, the first launch has to fetch the commands from the
            // server.
            File.Delete(CommandsFile);
            // First launch: the user's commands are fetched from the server for the next one.
            engines.Say();
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                Assert.Contains("normal lungs", File.ReadAllText(CommandsFile));
                form.Close();
            }
            // Cleared again so the keys checked below are the ones loaded by the second launch.
            ExaTx.myCommands.Clear();
            // Queued in this order: a dictated phrase, a menu macro, and two next-variable
            // commands for the two field searches below.
            engines.Say("no acute findings", "macro MR cervical spine", "next variable", "next variable");
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                // The command table holds exactly these two keys, in this order.
                Assert.Equal(new[] { "normal lungs", "no acute findings" }, ExaTx.myCommands.AllKeys);
                var editor = ReportEditor(form);
                editor.Text = "Size [size] mm.";
                // The caret goes at the very end, after the only field, so the next-field search
                // finds nothing ahead and must wrap to the top.
                editor.Select(editor.Text.Length, 0);
                // No field after the caret: the search starts over at the top without a not-found message.
                Assert.Empty(Answering(DialogResult.OK, () => Pump(() => editor.Selection.Text == "[size]")));
                // A menu macro with no stored content is refused without a stray space.
                Assert.Equal("Size [size] mm. No acute findings.", editor.Text.TrimEnd('\r', '\n'));
                Assert.Equal("[size]", editor.Selection.Text);
                // From inside a field, the "]" ahead of the caret is not taken as the next field's end.
                editor.Text = "Size [size] mm, [width] wide.";
                // Offset 7 is inside [size], whose bracket opens at offset 5 ("Size " is five
                // characters). The search must therefore skip that field's own closing bracket and
                // land on [width].
                editor.Select(7, 0);
                // The second argument prints the actual selection if the assertion fails.
                Assert.True(Pump(() => editor.Selection.Text == "[width]"), editor.Selection.Text);
                form.Close();
            }
        }

        [Fact]
        public void PlayerRecordingAndStoppedTurnTheMicOnAndOff()
        {
            engines.Say();
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                var mic = Field<AxDgnMicBtn>(form, "axDgnMicBtn1");
                // The player message handler is private; invoking it directly feeds it JSON
                // messages without a live socket.
                var received = typeof(ExaTx).GetMethod("sh_pMsgRecvd", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                received.Invoke(form, new object[] { null, new WebSocket4Net.MessageReceivedEventArgs("{\"id\":\"1001\",\"status\":\"RECORDING\",\"position\":0,\"total\":0}") });
                Assert.Equal(DgnMicStateConstants.dgnmicOn, mic.MicState);
                // STOPPED for the same id switches the mic back off, after RECORDING turned it on.
                received.Invoke(form, new object[] { null, new WebSocket4Net.MessageReceivedEventArgs("{\"id\":\"1001\",\"status\":\"STOPPED\",\"position\":0,\"total\":0}") });
                Assert.Equal(DgnMicStateConstants.dgnmicOff, mic.MicState);
                form.Close();
            }
        }

        [Fact]
        public void OptionsTabDragonButtonsOpenTheEnginesDialogs()
        {
            engines.Say();
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                var options = Field<Control>(form, "userSettingsControl");
                ((TabControl)options.Parent.Parent).SelectedTab = (TabPage)options.Parent;
                // Answering closes each dialog with OK and returns what was shown, so the four
                // dialog texts come back in click order.
                var shown = Answering(DialogResult.OK, () =>
                {
                    foreach (var name in new[] { "Add New User", "Add New Command", "Command Browser", "Options" })
                        FindButton(options, name).PerformClick();
                });
                // Each button opens the engine dialog of the same name, in the order clicked.
                Assert.Equal(new[] { "Add New User", "Add New Command", "Command Browser", "Options" }.Select(d => "Dragon dialog: " + d), shown);
                form.Close();
            }
        }

        [Fact]
        public void ClosingTheEditorReleasesTheEngine()
        {
            engines.Say();
            using (var form = engines.Open(Dragon))
            {
                Assert.True(Loaded(form));
                var mic = Field<AxDgnMicBtn>(form, "axDgnMicBtn1");
                form.Close();
                // After Close the mic is off, and the engine's static Speaker field, read through
                // reflection, is null.
                Assert.Equal(DgnMicStateConstants.dgnmicOff, mic.MicState);
                Assert.Null(typeof(AxDgnMicBtn).Assembly.GetType("AxDNSTools.DragonEngine").GetField("Speaker", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
            }
        }
    }
}
