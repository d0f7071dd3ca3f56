/*
 * Runs each action-bar job against a freshly seeded server and checks the study's stored status,
 * lock, report and addendum, along with the form's status text and dialogs. Each test gets a new
 * server and has CheckFlagBeforeApprove turned on, so approving asks about the flag first; Dispose
 * closes the form, answering OK to any question, and puts back the synchronization context that
 * was current before. Open picks the seeded patient, order and status for the study, rewrites the
 * user type and tag in the launch URL, and builds the form on the current thread. Type adds text
 * and marks the report as changed, Click presses a named button while EngineHarness.Answering
 * answers each message box and returns its text, Stored reads the server's record, and Left checks
 * that the form has let go of the study.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using ExaTrans.Tests.Engines;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;

namespace ExaTrans.Tests.Workflow
{
    /// <summary>
    /// The action bar's jobs against the Exa stand-in, each on a freshly seeded server: the
    /// editor opens a study as its launch URL does, the report is typed, a button (or its
    /// shortcut key) is clicked, and the server's data and the form are looked at.
    /// </summary>
    [Collection("Editor")]
    public class WorkflowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class again for every test, so every test gets its own freshly seeded
        /// server.
        /// </summary>
        private readonly ExaServerFixture exa = new ExaServerFixture();
        private readonly IDisposable askFlag = EngineHarness.Option("CheckFlagBeforeApprove", true);
        /// <summary>
        /// The context from before the form was built is put back in Dispose, so the form thread's
        /// context does not carry over into the next test.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private ExaTx form;

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            if (form != null && !form.IsDisposed)
                EngineHarness.Answering(DialogResult.OK, () => form.Close());
            form?.Dispose();
            askFlag.Dispose();
            exa.Dispose();
        }

        private ExaTx Open(long study, string userType = "PR", string tag = "other", Action<ExaTx> before = null)
        {
            // Only studies 1001, 1002 and 1004 can be opened this way; any other study makes the
            // lookup throw KeyNotFoundException.
            var seed = new Dictionary<long, (long patient, long order, string status)>
            {
                [1001] = (501, 801, "DRFT"), [1002] = (502, 802, "APP"), [1004] = (502, 804, "UNR")
            }[study];
            // As under Application.Run, the form's async saves continue on its own thread.
            return form = EngineHarness.OnThisThread(() =>
            {
                var opened = new ExaTx
                {
                    rawUrl = exa.LaunchUrl(study, seed.patient, seed.order, seed.status).Replace("user_type=PR", "user_type=" + userType).Replace("tag=other", "tag=" + tag)
                };
                // before runs on the new form before Show, so any field it sets is already in
                // place when the study loads.
                before?.Invoke(opened);
                opened.Show();
                return opened;
            });
        }

        private T Field<T>(string name) => EngineHarness.Field<T>(form, name);

        /// <summary>What typing does: the text goes into the editor and the report counts as changed.</summary>
        private void Type(string text)
        {
            var editor = EngineHarness.ReportEditor(form);
            editor.Select(editor.Text.Length, 0);
            editor.Selection.Text = text;
            // The text is set through the editor instead of typed, so the private change flag is
            // set by hand as a key press would set it.
            typeof(ExaTx).GetField("bTxChanged", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, true);
        }

        /// <summary>
        /// The message boxes shown during the click each get the given answer, and their texts are
        /// returned in order.
        /// </summary>
        private List<string> Click(string button, DialogResult answer = DialogResult.Yes) =>
            EngineHarness.Answering(answer, () => Field<Button>(button).PerformClick());

        private (string status, bool locked, string report, int addendum) Stored(long study) => exa.Stored(study);

        /// <summary>Every button that can save or change the study, on all four action pages and the wet-read page.</summary>
        private static readonly string[] ActionButtons =
        {
            "btnApprove", "btnApproveNext", "btnDoNotApprove", "btnSave", "btnSkip", "btnPrelimApprove", "btnSubmitForReview", "btnSubmitForReviewNext",
            "btnTranSave", "btnSkipTrans", "btnAddAddendRad", "btnAddendApprove", "btnAddendSaveRad", "btnAddAddendTrans", "btnAddendTransSave", "btnAddendSR", "button1"
        };

        /// <summary>
        /// True only when the editor is empty and no button that saves or changes the study is
        /// enabled.
        /// </summary>
        private bool Left() => EngineHarness.ReportEditor(form).Text == "" && !ActionButtons.Any(b => Field<Button>(b).Enabled);

        [Theory]
        [InlineData("PR", "btnSave")]
        [InlineData("TR", "btnTranSave")]
        public void SaveStoresTheReportAsADraft(string userType, string button)
        {
            Open(1001, userType);
            Type(" Lobar pneumonia.");
            Click(button);
            // A second save updates the report the first one stored.
            Type(" Resolving.");
            // The second save shows no message box.
            Assert.Empty(Click(button));

            var stored = Stored(1001);
            Assert.Contains("Lobar pneumonia. Resolving.", stored.report);
            // After a save the study stays a draft and stays locked, because the editor still
            // holds it.
            Assert.Equal(("DRFT", true), (stored.status, stored.locked));
            Assert.Equal("Record Updated Successfully", EngineHarness.Status(form));
        }

        [Fact]
        public void AutosaveSavesEditsOnTheTimersTick()
        {
            Open(1001);
            Type(" Autosaved.");
            // The autosave handler is called directly instead of waiting for the timer.
            typeof(ExaTx).GetMethod("timer1_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

            Assert.Contains("Autosaved.", Stored(1001).report);
            Assert.StartsWith("Auto Saved @ ", EngineHarness.Status(form));
        }

        [Theory]
        [InlineData("PR", "btnApprove", "APP")]
        [InlineData("PR", "btnDoNotApprove", "NOA")]
        [InlineData("PR", "btnPrelimApprove", "PRAP")]
        [InlineData("TR", "btnSubmitForReview", "TRAN")]
        [InlineData("TR", "btnSubmitForReviewNext", "TRAN")]
        public void ClosingJobsSetTheStatusUnlockAndLeaveTheStudy(string userType, string button, string status)
        {
            Open(1001, userType);
            Type(" Signed off.");
            // No message box appears for these jobs on study 1001, unlike the flag question that
            // approving study 1004 asks.
            Assert.Empty(Click(button));

            var stored = Stored(1001);
            Assert.Equal(status, stored.status);
            Assert.Contains("Signed off.", stored.report);
            Assert.False(stored.locked);
            Assert.True(Left());
            // A save pressed after leaving stores nothing over the closed report.
            Click(userType == "TR" ? "btnTranSave" : "btnSave");
            // Tuple equality compares status, lock, report and addendum count, so the later save
            // must leave all four as they were.
            Assert.Equal(stored, Stored(1001));
        }

        /// <summary>
        /// The wet-read page shows for an unread study of a pre-read user; nothing in the code
        /// sets that group (grpIsPreread), so the test sets it as its setter would.
        /// </summary>
        [Fact]
        public void WetReadPagePreApprovesAnUnreadStudy()
        {
            // The pre-read flag is set before Show, so the form loads with the wet-read page
            // showing.
            Open(1004, before: f => typeof(ExaTx).GetField("grpIsPreread", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, true));
            Type("Wet read: no fracture.");
            Assert.Empty(Click("button1"));

            Assert.Equal(("PRAP", false), (Stored(1004).status, Stored(1004).locked));
            Assert.Contains("Wet read: no fracture.", Stored(1004).report);
        }

        [Fact]
        public void ApproveAndNextOpensTheStudyTheServerNames()
        {
            Open(1001);
            Type(" Approved.");
            Click("btnApproveNext");
            // Pump waits until the form has loaded study 1003, the one the server named as next.
            Assert.True(EngineHarness.Pump(() => form.TranscriptionObj.study_id == 1003));

            Assert.Equal(("APP", false), (Stored(1001).status, Stored(1001).locked));
            // Opening the next study locks it on the server.
            Assert.True(Stored(1003).locked);
            // The text shown comes from study 1003's seeded report.
            Assert.Contains("ADDENDUM: Comparison with the outside study", EngineHarness.ReportEditor(form).Text);
        }

        [Theory]
        [InlineData("PR", "btnSkip")]
        [InlineData("TR", "btnSkipTrans")]
        public void SkipLeavesTheStudyAsItWas(string userType, string button)
        {
            Open(1001, userType);
            Type(" Not saved.");
            Click(button);

            var stored = Stored(1001);
            Assert.Equal("DRFT", stored.status);
            // Skipping throws away the typed text; the study keeps its stored report and status
            // and is unlocked.
            Assert.DoesNotContain("Not saved.", stored.report);
            Assert.False(stored.locked);
            Assert.True(Left());
        }

        [Theory]
        [InlineData("PR", "btnAddAddendRad", "btnAddendSaveRad", "btnAddendApprove", "APP")]
        [InlineData("TR", "btnAddAddendTrans", "btnAddendTransSave", "btnAddendSR", "TRAN")]
        public void AddendumIsAddedSavedAndClosed(string userType, string add, string save, string close, string status)
        {
            Open(1002, userType);
            Assert.Empty(Click(add));
            // Adding an addendum empties the editor for the new text.
            Assert.Equal("", EngineHarness.ReportEditor(form).Text);
            Type("ADDENDUM: compared with the prior.");
            Click(save);

            var stored = Stored(1002);
            // Saving stores one addendum and sets the study back to DRFT.
            Assert.Equal((1, "DRFT"), (stored.addendum, stored.status));
            Assert.Contains("compared with the prior.", stored.report);

            Type(" Unchanged.");
            Click(close);
            stored = Stored(1002);
            Assert.Equal((1, status), (stored.addendum, stored.status));
            // Closing stores the extra text in the same addendum, so the count stays at 1.
            Assert.Contains("the prior. Unchanged.", stored.report);
            Assert.False(stored.locked);
            Assert.True(Left());
        }

        /// <summary>Study 1001 is a CT; the seed's CT viewer tools are approve Ctrl+1 and save Ctrl+3.</summary>
        [Theory]
        [InlineData(Keys.Control | Keys.D3, "DRFT")]
        [InlineData(Keys.Control | Keys.D1, "APP")]
        public void ShortcutKeysReachTheirJobs(Keys keys, string status)
        {
            Open(1001, tag: "dragon");
            Type(" By keyboard.");
            var editor = EngineHarness.ReportEditor(form);
            // Yes answers any question the approve shortcut asks; the keys go through the editor's
            // OnKeyDown as a pressed key would.
            EngineHarness.Answering(DialogResult.Yes, () =>
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { new KeyEventArgs(keys) }));

            var stored = Stored(1001);
            Assert.Equal(status, stored.status);
            Assert.Contains("By keyboard.", stored.report);
        }

        [Fact]
        public void ApproveIsRefusedForABlankReport()
        {
            Open(1004);
            var said = Click("btnApprove");

            // The flag question comes first and is answered Yes, then the blank report is refused;
            // the study stays UNR, locked and empty.
            Assert.Equal(new[] { "Flag has not changed. Would you still like to proceed...", "Cannot create blank reports" }, said);
            var stored = Stored(1004);
            Assert.Equal(("UNR", true, ""), (stored.status, stored.locked, stored.report));
        }

        [Theory]
        [InlineData(DialogResult.No, "UNR")]
        [InlineData(DialogResult.Yes, "APP")]
        public void ApproveWithNoFlagAsksFirst(DialogResult answer, string status)
        {
            Open(1004);
            Type("Wrist: no fracture.");
            var said = Click("btnApprove", answer);

            // Only the flag question is asked; answering No stops the approval, so the study stays
            // UNR.
            Assert.Equal(new[] { "Flag has not changed. Would you still like to proceed..." }, said);
            Assert.Equal(status, Stored(1004).status);
        }

        [Fact]
        public void ClosingTheEditorUnlocksItsStudy()
        {
            Open(1001);
            Assert.True(Stored(1001).locked);
            form.Close();
            // The study is already unlocked on the server by the time Close returns.
            Assert.False(Stored(1001).locked);
        }

        [Theory]
        [InlineData(true, "btnSave", "")]
        [InlineData(false, "btnSave", "Error: CSRF token is invalid")]
        [InlineData(false, "btnApproveNext", "Error: CSRF token is invalid")]
        public void ExpiredSessionAndBadTokenRefuseTheSave(bool expired, string button, string status)
        {
            Open(1001);
            Type(" Too late.");
            if (expired)
                form.TranscriptionObj.session_id = "expired";
            else
                form.api.csrfToken = "stale";
            Click(button);
            // Pump waits up to 3000 ms for the expected status; its result is not checked here
            // because the next line asserts the status itself.
            EngineHarness.Pump(() => EngineHarness.Status(form) == status, 3000);

            Assert.Equal(status, EngineHarness.Status(form));
            Assert.DoesNotContain("Too late.", Stored(1001).report);
            // An expired session leaves the study; a bad token keeps the typed report.
            Assert.Equal(expired, Left());
        }

        [Fact]
        public void LoginPageReplyIsToldAsAnExpiredSession()
        {
            Open(1001);
            // A raw GET with an expired session gets the server's login-page reply, which is then
            // handed to CheckSession.
            var reply = RemoteCall.Send($"http://127.0.0.1:{exa.Port}/api/ext/study_transcription/1001?session=expired", "", "GET", "csrf-tk-3f8a21", "csrf-ck-91c4d7");

            Assert.Equal(new[] { "Session Expired. Please re-login." }, EngineHarness.Answering(DialogResult.OK, () => form.CheckSession(reply, false)));
            // A JSON reply whose err is null shows no message.
            Assert.Empty(EngineHarness.Answering(DialogResult.OK, () => form.CheckSession("{\"err\":null}", false)));
        }

        [Fact]
        public void InactivityTickClearsTheActivityFlagThatLoadingSets()
        {
            Open(1001);
            // bAppActive is a public static field shared by every form; loading a study sets it to
            // true.
            var active = typeof(ExaTx).GetField("bAppActive", BindingFlags.Static | BindingFlags.Public);
            Assert.True((bool)active.GetValue(null));
            // The inactivity handler is called directly instead of waiting for its timer.
            typeof(ExaTx).GetMethod("shutdownTimer_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
            Assert.False((bool)active.GetValue(null));
        }
    }
}
