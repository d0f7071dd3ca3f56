/*
 * Runs one dictation session through the editor form, with the speech engine chosen by the D360
 * launch field. The harness queues three phrases, the form opens on a study with no report, and
 * the test counts the shared session's recording start and stop events until recording has stopped
 * once. It then checks the speech bar position, the report text and its word count, and approves
 * with the flag question answered Yes. It reads back what the harness stored and shows that the
 * closed session refuses a new controller. The handlers are removed in finally so later tests do
 * not see this test's counts.
 */
using System;
using Nuance.SpeechAnywhere.Custom;
using Nuance.SpeechAnywhere.Session;
using VALDATOR.ExaTrans.WinApp;
using Xunit;
using static ExaTrans.Tests.Engines.EngineHarness;

namespace ExaTrans.Tests.Engines
{
    /// <summary>
    /// The Editor collection keeps these test classes from running in parallel, which matters
    /// because SharedSession's events are static and are subscribed by type name.
    /// </summary>
    [Collection("Editor")]
    public class DS360Tests : IClassFixture<EngineHarness>
    {
        private readonly EngineHarness engines;

        public DS360Tests(EngineHarness engines)
        {
            this.engines = engines;
        }

        [Fact]
        public void DictatedPhrasesLandInTheReportAndAreApprovedUntilTheEditorClosesTheSession()
        {
            engines.Say("Heart size is normal.", "No focal consolidation.", "Impression stable chest.");
            // The lambdas capture these counters; holding the delegates in locals lets finally
            // unsubscribe the same instances that were added.
            int started = 0, stopped = 0;
            RecordingStarted onStart = () => started++;
            RecordingStopped onStop = () => stopped++;
            SharedSession.RecordingStarted += onStart;
            SharedSession.RecordingStopped += onStop;
            try
            {
                // The organisation token travels base64-encoded in the D360 field; study 1004 has no report yet.
                using (var form = engines.Open("tag=&username=drsmith&D360=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("org-token-nsi")),
                    engines.Exa.LaunchUrl(1004, 502, 804, "UNR")))
                {
                    // The wait ends once recording has stopped exactly once, and the assertion
                    // fails if that never happens. Started must then be 1, so all three phrases
                    // came from a single recording.
                    Assert.True(Pump(() => stopped == 1));
                    Assert.Equal(1, started);
                    // InitialPosition is a non-public static on the speech bar type, so it is read
                    // through reflection; the form is expected to have set it to (100, 100).
                    Assert.Equal(new System.Drawing.Point(100, 100), typeof(Nuance.SpeechAnywhere.WindowsForms.SpeechBar.SharedSpeechBar)
                        .GetProperty("InitialPosition", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
                    Assert.Equal("Heart size is normal. No focal consolidation. Impression stable chest.", ReportEditor(form).Text);
                    // Ten words: four in "Heart size is normal.", three in "No focal
                    // consolidation." and three in "Impression stable chest.".
                    Assert.Equal("W - 10", Field<System.Windows.Forms.Label>(form, "lblWordCount").Text);
                    // Dictation alone makes the report one that may be approved (the flag question, as
                    // the workflow tests ask it, answered Yes).
                    using (Option("CheckFlagBeforeApprove", true))
                        Assert.DoesNotContain("Cannot create blank reports", Answering(System.Windows.Forms.DialogResult.Yes, () => Field<System.Windows.Forms.Button>(form, "btnApprove").PerformClick()));
                    // Stored returns the status and report the harness holds for study 1004; APP
                    // follows from the approval click above.
                    var stored = engines.Exa.Stored(1004);
                    Assert.Equal("APP", stored.status);
                    Assert.Contains("No focal consolidation. Impression stable chest.", stored.report);
                    form.Close();
                }
                // The session is closed: a controller can no longer open on it.
                Assert.Throws<InvalidOperationException>(() => new VuiController().Open(new ICustomTextControl[0]));
            }
            finally
            {
                SharedSession.RecordingStarted -= onStart;
                SharedSession.RecordingStopped -= onStop;
            }
        }
    }
}
