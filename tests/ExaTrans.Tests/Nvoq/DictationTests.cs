using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ExaTrans.Tests.Engines;
using VALDATOR.ExaTrans.WinApp;
using Xunit;
using static ExaTrans.Tests.Nvoq.NvoqHarness;

namespace ExaTrans.Tests.Nvoq
{
    [Collection("Editor")]
    public class DictationTests : IClassFixture<NvoqHarness>
    {
        private readonly NvoqHarness nvoq;

        public DictationTests(NvoqHarness nvoq)
        {
            this.nvoq = nvoq;
        }

        private static string Status(ExaTx form) => Field<Label>(form, "lblRecordStatus").Text;

        private static void Setting(ExaTx form, string name, object value)
        {
            object settings = Field<object>(form, "userSettings");
            settings.GetType().GetProperty(name).SetValue(settings, value);
        }

        /// <summary>Today's lines of the editor's log file.</summary>
        private static string[] LogLines()
        {
            string path = System.IO.Path.Combine(((FileLogger)Program.Logger).LogFolder, "ExaTrans_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            using (var reader = new System.IO.StreamReader(new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
                return reader.ReadToEnd().Split('\n');
        }

        private static void ClickRecord(ExaTx form) => Call(form, "picRecord_Click", Field<PictureBox>(form, "picRecord"), EventArgs.Empty);

        private ExaTx OpenOn(string document, int selStart, int selLength)
        {
            var form = nvoq.Open();
            var editor = ReportOf(form);
            editor.Text = document;
            editor.Select(selStart, selLength);
            nvoq.ConnectPeer(form);
            return form;
        }

        /// <summary>
        /// The spoken WAV goes through the record button to the nVoq stand-in, which recognises it
        /// with pocketsphinx; the stable text lands at the caret, the status and icon follow, and a
        /// pause runs out into a stop.
        /// </summary>
        [Fact]
        public void RecordButtonDictatesPausesResumesAndStopsAfterThePauseTimeout()
        {
            Environment.SetEnvironmentVariable("STUB_MIC_WAV", nvoq.Speak("hello world", "en-us+m1", 170));
            using (Option("PauseRecordingTimeout", 2))
            using (var form = nvoq.Open())
            {
                var editor = ReportOf(form);
                var picRecord = Field<PictureBox>(form, "picRecord");
                editor.Select(editor.Text.Length, 0);
                // Each hypothesis asks for a boundary; without them the phrase is recognised whole.
                Setting(form, "ShowHypothesis", false);

                int logged = LogLines().Length;
                ClickRecord(form);
                Assert.Equal("Recording...", Status(form));
                Assert.Same(Field<Bitmap>(form, "mic_on"), picRecord.Image);
                // The start message carries the service password; the log has the message with it masked.
                var started = LogLines().Skip(logged - 1).Where(l => l.Contains("\"STARTDICTATION\"")).ToList();
                Assert.Contains(started, l => l.Contains("\"authorization\":\"***\""));
                Assert.DoesNotContain(started, l => l.Contains("nvoqpass"));
                Pump(() => false, 3500);

                ClickRecord(form);
                Assert.True(Pump(() => Status(form) == "Paused..."));
                // What pocketsphinx hears depends on how the real-time audio was cut: the words vary
                // under load, the recognised, spaced and capitalised text at the caret does not.
                Assert.True(Pump(() => System.Text.RegularExpressions.Regex.IsMatch(editor.Text, @"IMPRESSION: [A-Z]\w*( \w+)*$"), 20000), editor.Text);

                ClickRecord(form);
                Assert.Equal("Recording...", Status(form));
                ClickRecord(form);
                Assert.True(Pump(() => Status(form) == "Stopped...", 8000), Status(form));
                Assert.Same(Field<Bitmap>(form, "mic_off"), picRecord.Image);
                Assert.Equal("Start", picRecord.Tag);
                form.Close();
            }
        }

        /// <summary>
        /// Stopping stops the capture, whose own stopped event follows: the service is told the
        /// audio is done once.
        /// </summary>
        [Fact]
        public void StoppingSendsAudioDoneOnce()
        {
            using (var form = OpenOn("IMPRESSION:", 11, 0))
            {
                Call(form, "StartAudio");
                Field<PictureBox>(form, "picRecord").Tag = "Pause";
                while (nvoq.PeerReceived.TryDequeue(out _))
                {
                }

                Call(form, "StopEvent");
                Pump(() => false, 1500);

                Assert.Equal(1, nvoq.PeerReceived.Count(m => m.Contains("\"AUDIODONE\"")));
                Assert.Equal("Stopped...", Status(form));
                form.Close();
            }
        }

        /// <summary>
        /// Stable text is fitted to the caret's context; with replace-entire-word a caret inside a
        /// word replaces the word, and with keep-delimiters a selected [field] keeps its brackets.
        /// </summary>
        [Theory]
        [InlineData("IMPRESSION:", 11, 0, false, false, "no acute findings", "IMPRESSION: No acute findings")]
        [InlineData("The heart is nrml today.", 14, 0, true, false, "normal", "The heart is normal today.")]
        [InlineData("Size is [value] today.", 8, 7, false, true, "normal", "Size is [normal] today.")]
        public void StableTextGoesInAtTheCaret(string document, int selStart, int selLength, bool replaceEntireWord, bool keepDelimiters, string spoken, string expected)
        {
            using (var form = OpenOn(document, selStart, selLength))
            {
                Setting(form, "ReplaceEntireWord", replaceEntireWord);
                Setting(form, "KeepDelimiters", keepDelimiters);

                nvoq.Send("STABLETEXT", spoken);

                Assert.True(Pump(() => ReportOf(form).Text == expected), ReportOf(form).Text);
                form.Close();
            }
        }

        /// <summary>
        /// While recording, each hypothesis shows in the balloon, pinned or at the caret.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HypothesisShowsInTheBalloonWhileRecording(bool pinned)
        {
            using (var form = OpenOn("IMPRESSION:", 11, 0))
            {
                Setting(form, "ShowHypothesis", true);
                Setting(form, "PinHypothesis", pinned);
                Field<PictureBox>(form, "picRecord").Tag = "Pause";
                var balloon = Field<object>(form, "m_ttip");

                nvoq.Send("HYPOTHESISTEXT", "no acute");

                Assert.True(Pump(() => Field<string>(balloon, "strText") == "no acute"));
                Assert.Equal("Hypothesis", Field<string>(balloon, "strTitle"));
                form.Close();
            }
        }

        /// <summary>
        /// Spoken commands are split out of the stable text (also when a command's first word ends
        /// one chunk and its second word starts the next) and run instead of being written.
        /// </summary>
        [Theory]
        [InlineData(new[] { "next field" }, "Size is [value] and [other].", "[value]")]
        [InlineData(new[] { "previous field" }, "Size is [value] and [other].", "[other]")]
        [InlineData(new[] { "small next", "field" }, "Size is [value] and [other]. Small", "[value]")]
        [InlineData(new[] { "small", "bold that" }, "Size is [value] and [other]. Small", "")]
        [InlineData(new[] { "small", "underline that" }, "Size is [value] and [other]. Small", "")]
        [InlineData(new[] { "small", "scratch that" }, "Size is [value] and [other].", "")]
        [InlineData(new[] { "small", "delete that" }, "Size is [value] and [other].", "")]
        [InlineData(new[] { "select other", "scratch that" }, "Size is [value] and [].", "")]
        [InlineData(new[] { "small", "undo" }, "Size is [value] and [other].", "")]
        [InlineData(new[] { "select size" }, "Size is [value] and [other].", "Size")]
        [InlineData(new[] { "small normal chest ct" }, "Size is [value] and [other]. Small", "")]
        public void VoiceCommandsRunOnTheReport(string[] chunks, string expectedText, string expectedSelection)
        {
            using (var form = OpenOn("Size is [value] and [other].", 28, 0))
            {
                var editor = ReportOf(form);
                // A command's own searches tell the user nothing when they miss.
                var shown = EngineHarness.Answering(DialogResult.OK, () =>
                {
                    foreach (var chunk in chunks)
                    {
                        string before = editor.Text + "|" + editor.Selection.Start + "|" + editor.Selection.Length;
                        nvoq.Send("STABLETEXT", chunk);
                        Pump(() => editor.Text + "|" + editor.Selection.Start + "|" + editor.Selection.Length != before, 3000);
                    }
                    Pump(() => editor.Text == expectedText && editor.Selection.Text == expectedSelection, 3000);
                });

                Assert.Empty(shown);
                Assert.True(editor.Text == expectedText && editor.Selection.Text == expectedSelection, editor.Text + "|" + editor.Selection.Text);
                editor.Select(editor.Text.Length - 5, 5);
                Assert.Equal(chunks.Last() == "bold that", editor.Selection.Bold);
                if (chunks.Last() == "underline that")
                    Assert.Equal(TXTextControl.FontUnderlineStyle.Underline, editor.Selection.Underline);
                form.Close();
            }
        }

        /// <summary>
        /// A hypothesis ending in a template's keyword (compared lower case, punctuation as
        /// spaces) inserts that template; in stable text the keyword is left out.
        /// </summary>
        [Fact]
        public void MacroKeywordInTheHypothesisInsertsItsTemplate()
        {
            using (var form = OpenOn("", 0, 0))
            {
                nvoq.Send("HYPOTHESISTEXT", "Insert Normal, Chest CT");

                Assert.True(Pump(() => ReportOf(form).Text.Contains("The lungs are clear")), ReportOf(form).Text);
                form.Close();
            }
        }

        /// <summary>
        /// The SpeechMike's buttons reach the editor through Microphone: a mapped button runs its
        /// action from the PhilipsSpeechMike map, and with hold-to-record the Record button records
        /// while held and pauses when let go; the record LED follows.
        /// </summary>
        [Fact]
        public void SpeechMikeButtonsRunTheirMappedActionsAndHoldToRecord()
        {
            Environment.SetEnvironmentVariable("STUB_MIC_WAV", null);
            using (var form = nvoq.Open())
            {
                var microphone = typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Microphones.Microphone");
                Assert.True(Pump(() => (string)microphone.GetProperty("FamilyName").GetValue(null) == "PhilipsSpeechMike"));
                var control = Field<object>(((System.Collections.IList)microphone.GetField("devices", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null))[0], "control");
                Func<string> recordLed = () => control.GetType().GetMethod("GetLED").Invoke(control, new object[] { PIA.SpMikeCtrl.spmLEDColor.spmLEDRed }).ToString();
                var editor = ReportOf(form);
                editor.Text = "Size is [value] today.";
                editor.Select(0, 0);

                nvoq.PressButtons("FastForward down", "FastForward up");
                Assert.True(Pump(() => editor.Selection.Text == "[value]"));

                Setting(form, "HoldToRecord", true);
                nvoq.PressButtons("Record down");
                Assert.True(Pump(() => Status(form) == "Recording..."));
                Assert.Equal("spmLEDOn", recordLed());
                nvoq.PressButtons("Record up");
                Assert.True(Pump(() => Status(form) == "Paused..."));
                Assert.Equal("spmLEDBlinkSlow", recordLed());

                Call(form, "StopEvent");
                Assert.Equal("Stopped...", Status(form));
                Assert.Equal("spmLEDOff", recordLed());
                form.Close();
            }
        }
    }
}