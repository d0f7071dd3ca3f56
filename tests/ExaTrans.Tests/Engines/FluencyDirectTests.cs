/*
 * Opens the editor with an MModal user, which takes the Fluency Direct path, and checks two
 * things. With no client installed, the start gives up within 20 seconds, leaves no application
 * server, and the form still shows. With a TextControlServer placed into the form's private field
 * before CreateFDTextControl, the control the form registers answers client calls made from a
 * worker thread by reading and changing the report editor. The test gets that control back from
 * the server using the form's session id.
 */
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using FDLink;
using VALDATOR.ExaTrans.WinApp;
using Xunit;
using static ExaTrans.Tests.Engines.EngineHarness;

namespace ExaTrans.Tests.Engines
{
    [Collection("Editor")]
    public class FluencyDirectTests : IClassFixture<EngineHarness>
    {
        private const string FluencyDirect = "tag=&username=drsmith&MModal=asmith";
        private readonly EngineHarness engines;

        public FluencyDirectTests(EngineHarness engines)
        {
            this.engines = engines;
        }

        [Fact]
        public void WithoutAFluencyDirectClientTheStartEndsLoggedAndTheEditorOpens()
        {
            var clock = Stopwatch.StartNew();
            using (var form = engines.Open(FluencyDirect))
            {
                // Opening must not block for the whole client search; 20000 ms is the upper bound
                // allowed.
                Assert.True(clock.ElapsedMilliseconds < 20000);
                Assert.True(form.Visible);
                Assert.Null(Field<ApplicationServer>(form, "_fdServer"));
                // Calling InitFD again with no server leaves the form without a text control.
                typeof(ExaTx).GetMethod("InitFD", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                Assert.Null(Field<TextControl>(form, "_textControl"));
                form.Close();
            }
        }

        [Fact]
        public void TheClientsTextControlCallsReadAndEditTheReportOnTheUiThread()
        {
            var server = new TextControlServer();
            using (var form = engines.Open(FluencyDirect))
            {
                var editor = ReportEditor(form);
                editor.Text = "No acute findings.";
                // The server must be in the private field before CreateFDTextControl, so that the
                // form registers its control there.
                typeof(ExaTx).GetField("_textControlServer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, server);
                form.CreateFDTextControl();
                var client = (TextControl)server.GetTextControl(Field<string>(form, "mSessionId"));

                // The calls run on a pool thread while this thread pumps messages. Any call the
                // form hands to the UI thread can therefore complete instead of waiting on a
                // blocked thread.
                var calls = Task.Run(() =>
                {
                    int start, length;
                    var seen = new System.Collections.Generic.List<object> { client.GetTextLength(), client.GetText(2) };
                    client.SetSelection(3, 5);
                    client.GetSelection(out start, out length);
                    seen.Add(start + "," + length);
                    seen.Add(client.GetSelectedText());
                    seen.Add(client.GetLeftContext(5));
                    seen.Add(client.GetRightContext(1));
                    client.InsertText("chronic");
                    seen.Add(client.GetText(-1));
                    client.SetSelection(3, 7);
                    client.FormatText(TextFormat.Bold);
                    client.Copy();
                    client.DeleteSelection();
                    seen.Add(client.GetText(-1));
                    client.Paste();
                    seen.Add(client.GetText(-1));
                    client.SetSelection(0, 2);
                    client.Cut();
                    seen.Add(client.GetText(-1));
                    client.Undo();
                    seen.Add(client.GetText(-1));
                    return seen;
                });
                Assert.True(Pump(() => calls.IsCompleted, 20000));
                // Traced on "No acute findings." (18 characters): GetText(2) gives "No", and
                // selection 3,5 is "acute". Five words to its left give just "No", and one word to
                // its right gives "findings.". Inserting over the selection gives "No chronic
                // findings.". Copying and deleting 3,7 leaves a double space, and Paste restores
                // it. Cutting 0,2 drops "No", and Undo brings it back.
                Assert.Equal(new object[]
                {
                    18, "No", "3,5", "acute", "No", "findings.", "No chronic findings.",
                    "No  findings.", "No chronic findings.", " chronic findings.", "No chronic findings."
                }, calls.GetAwaiter().GetResult());
                // The Bold format applied through the client is still on "chronic" in the editor
                // itself.
                editor.Select(3, 7);
                Assert.True(editor.Selection.Bold);
                form.Close();
            }
            // The server is disposed only after the form has closed.
            server.Dispose();
        }
    }
}
