using System;
using Nuance.SpeechAnywhere.Custom;
using Nuance.SpeechAnywhere.Session;
using VALDATOR.ExaTrans.WinApp;
using Xunit;
using static ExaTrans.Tests.Engines.EngineHarness;

namespace ExaTrans.Tests.Engines
{
    [Collection("Editor")]
    public class DS360Tests : IClassFixture<EngineHarness>
    {
        private readonly EngineHarness engines;

        public DS360Tests(EngineHarness engines)
        {
            this.engines = engines;
        }

        [Fact]
        public void DictatedPhrasesLandInTheReportUntilTheEditorClosesTheSession()
        {
            engines.Say("no acute process", "stable");
            int started = 0, stopped = 0;
            RecordingStarted onStart = () => started++;
            RecordingStopped onStop = () => stopped++;
            SharedSession.RecordingStarted += onStart;
            SharedSession.RecordingStopped += onStop;
            try
            {
                // The organisation token travels base64-encoded in the D360 field.
                using (var form = engines.Open("tag=&username=drsmith&D360=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("org-token-nsi"))))
                {
                    Assert.True(Pump(() => stopped == 1));
                    Assert.Equal(1, started);
                    Assert.Equal(new System.Drawing.Point(100, 100), typeof(Nuance.SpeechAnywhere.WindowsForms.SpeechBar.SharedSpeechBar)
                        .GetProperty("InitialPosition", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
                    Assert.EndsWith("IMPRESSION: no acute process stable", ReportEditor(form).Text);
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
