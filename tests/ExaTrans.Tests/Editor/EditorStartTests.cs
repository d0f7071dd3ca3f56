/*
 * Drives the ExaTx editor against the fixture's Exa server, checking how a launch URL opens a
 * study. A first launch sets rawUrl before Show, and later launches go through the single-instance
 * base's next-instance hook, as a second process would. The checks read back the private text
 * control by reflection, ask the server which studies are locked, and test what is loaded, what is
 * locked and whether the editor can be edited or saved. Another test calls the template API
 * directly to see the macro keywords it builds.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;
using VALDATOR.ExaTrans.WinApp;
using Xunit;

namespace ExaTrans.Tests.Editor
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these editor tests never
    /// overlap with the other "Editor" classes that use the same server.
    /// </summary>
    [Collection("Editor")]
    public class EditorStartTests : IClassFixture<ExaServerFixture>
    {
        private readonly ExaServerFixture exa;

        public EditorStartTests(ExaServerFixture exa)
        {
            this.exa = exa;
        }

        /// <summary>
        /// Reads the form's private field textControl1; if the field is renamed, GetField returns
        /// null and every test fails with a NullReferenceException.
        /// </summary>
        private static TXTextControl.TextControl Editor(ExaTx form) =>
            (TXTextControl.TextControl)typeof(ExaTx).GetField("textControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        private static string EditorText(ExaTx form) => Editor(form).Text;

        /// <summary>
        /// Asks the server through the form's own api for the locks held by the form's host; true
        /// only when one of them is for this study id.
        /// </summary>
        private bool IsLocked(ExaTx form, long studyId) =>
            form.api.getLockTranscription(form.TranscriptionObj.host_name, studyId).Any(l => l.study_id == studyId);

        [Fact]
        public void LaunchUrlOpensItsStudyWithTheServersReportAndLocksIt()
        {
            using (var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") })
            {
                form.Show();

                Assert.Equal(1001, form.TranscriptionObj.study_id);
                Assert.Equal("NSI", form.company_code);
                Assert.Equal($"http://127.0.0.1:{exa.Port}/api/ext/cmd/NSI?session=base-7e61b0a3", form.url);
                Assert.Equal(9001, form.TranscriptionObj.transcription_id);
                Assert.Contains("Patchy opacity in the right lower lobe", EditorText(form));
                Assert.True(IsLocked(form, 1001));
                form.Close();
            }
        }

        [Fact]
        public void MacroListKeywordsComeFromTheTemplatesNormalised()
        {
            // Calls the API object directly, with no form, using fixed session and CSRF values.
            var api = new VALDATOR.ExaTrans.WinApp.Common.ApiCalls { sessionId = "exat-5d2f9c41", csrfToken = "csrf-tk-3f8a21", csrfCookie = "csrf-ck-91c4d7" };

            var templates = api.GetAllReportTemplates($"http://127.0.0.1:{exa.Port}", 1, 11);

            // GetAllReportTemplates returns a list whose first entry is named Select, and it fills
            // api.macroList as a side effect of the same call.
            Assert.Equal("Select", templates[0].Name);
            Assert.Contains("normal chest ct", api.macroList.Select(m => m.MacroKeyword));
        }

        /// <summary>
        /// Stands for the running instance: the single-instance base hands a later launch's URL to
        /// the open editor.
        /// </summary>
        private sealed class RunningInstance : ProgramApplicationBase
        {
            public RunningInstance(ExaTx form)
            {
                // Setting MainForm gives OnStartupNextInstance the open editor to send the later
                // launch's URL to.
                MainForm = form;
            }

            /// <summary>
            /// Builds the arguments a second launch brings: a command line holding only the URL,
            /// with bringToForeground set to true.
            /// </summary>
            public void SecondLaunch(string url) =>
                OnStartupNextInstance(new StartupNextInstanceEventArgs(new ReadOnlyCollection<string>(new[] { url }), true));
        }

        [Fact]
        public void SecondLaunchLoadsItsStudyIntoTheOpenEditor()
        {
            using (var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") })
            {
                form.Show();
                Assert.Contains("Patchy opacity", EditorText(form));

                // Switching studies must replace the report text, lock the new study and release
                // the lock on the old one, which the next four asserts check.
                new RunningInstance(form).SecondLaunch(exa.LaunchUrl(1003, 501, 803, "DRFT"));

                Assert.Equal(1003, form.TranscriptionObj.study_id);
                Assert.Contains("ADDENDUM: Comparison with the outside study", EditorText(form));
                Assert.DoesNotContain("Patchy opacity", EditorText(form));
                Assert.True(IsLocked(form, 1003));
                Assert.False(IsLocked(form, 1001));

                // An approved study reloaded into the editor stays read-only.
                new RunningInstance(form).SecondLaunch(exa.LaunchUrl(1002, 502, 802, "APP"));
                // ReadAndSelect lets the user select text but not edit it, so the approved report
                // stays read-only.
                Assert.Equal(TXTextControl.EditMode.ReadAndSelect, Editor(form).EditMode);
                form.Close();
            }
        }

        /// <summary>
        /// A later launch that cannot be read is told to the user, and the editor leaves the study
        /// it had: nothing of it is shown, kept locked or open to a save.
        /// </summary>
        [Theory]
        [InlineData("exat://nowhere/exa/trans?study_id=1003&patient_id=501")]
        [InlineData("exat://nowhere")]
        public void SecondLaunchThatCannotBeReadLeavesTheOpenStudy(string url)
        {
            using (var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") })
            {
                form.Show();

                // said holds what the user was told while the launch ran, with each dialog
                // answered OK, and is compared with the single expected message.
                var said = Engines.EngineHarness.Answering(System.Windows.Forms.DialogResult.OK, () => new RunningInstance(form).SecondLaunch(url));

                Assert.Equal(new[] { "Invalid URL " + url }, said);
                // The editor is emptied, Save is disabled and study 1001's lock is released, even
                // though no new study was loaded.
                Assert.Equal("", EditorText(form));
                Assert.False(Engines.EngineHarness.Field<System.Windows.Forms.Button>(form, "btnSave").Enabled);
                Assert.False(IsLocked(form, 1001));
                form.Close();
            }
        }

        /// <summary>Refreshing the header keeps the report and the margins of the report settings.</summary>
        [Fact]
        public void HeaderRefreshKeepsTheReportAndItsSettingsMargins()
        {
            using (var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") })
            {
                form.Show();

                // Runs the header load a second time on a form that is already shown, which must
                // not reset the report or its margins.
                form.LoadTransHeaderInfo();

                var margins = Editor(form).PageMargins;
                // The margins are compared as exact doubles, so the settings' values must arrive
                // unrounded.
                Assert.Equal((2.0, 2.0, 2.54, 2.54), (margins.Left, margins.Right, margins.Top, margins.Bottom));
                Assert.Contains("Patchy opacity in the right lower lobe", EditorText(form));
                form.Close();
            }
        }
    }
}
