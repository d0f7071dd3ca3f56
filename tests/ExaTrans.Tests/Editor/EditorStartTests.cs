using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;
using VALDATOR.ExaTrans.WinApp;
using Xunit;

namespace ExaTrans.Tests.Editor
{
    [Collection("Editor")]
    public class EditorStartTests : IClassFixture<ExaServerFixture>
    {
        private readonly ExaServerFixture exa;

        public EditorStartTests(ExaServerFixture exa)
        {
            this.exa = exa;
        }

        private static string EditorText(ExaTx form) =>
            ((TXTextControl.TextControl)typeof(ExaTx).GetField("textControl1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text;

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
            var api = new VALDATOR.ExaTrans.WinApp.Common.ApiCalls { sessionId = "exat-5d2f9c41", csrfToken = "csrf-tk-3f8a21", csrfCookie = "csrf-ck-91c4d7" };

            var templates = api.GetAllReportTemplates($"http://127.0.0.1:{exa.Port}", 1, 11);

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
                MainForm = form;
            }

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

                new RunningInstance(form).SecondLaunch(exa.LaunchUrl(1003, 501, 803, "DRFT"));

                Assert.Equal(1003, form.TranscriptionObj.study_id);
                Assert.Contains("ADDENDUM: Comparison with the outside study", EditorText(form));
                Assert.DoesNotContain("Patchy opacity", EditorText(form));
                Assert.True(IsLocked(form, 1003));
                Assert.False(IsLocked(form, 1001));
                form.Close();
            }
        }
    }
}
