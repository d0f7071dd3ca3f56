/*
 * Drives the ExaTx editor form on study 1001 through its toolbar pictures, buttons, tabs, settings
 * panel and version label, checking what each does to the report text, the form and the server.
 * Every test opens its own form with Open, which builds and shows it on the current thread through
 * EngineHarness.OnThisThread, and closes it at the end. Controls are found by field name with
 * Field, and clicks, key presses and mouse events are raised by calling protected or private
 * handlers through reflection. WithDialogs lets an action open modal dialogs, records their titles
 * and closes each one so that the action can return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;
using static ExaTrans.Tests.Engines.EngineHarness;

namespace ExaTrans.Tests.Tools
{
    /// <summary>
    /// The editor's tools, tabs and settings on study 1001 of the Exa stand-in, used as a user
    /// does: clicks on its pictures and buttons, keys typed into the report, tabs chosen.
    /// </summary>
    [Collection("Editor")]
    public class EditorToolsTests : IClassFixture<ExaServerFixture>
    {
        /// <summary>
        /// One server fixture serves every test in the class, so anything a test saves to it, such
        /// as the theme, is still there for the tests after it.
        /// </summary>
        private readonly ExaServerFixture exa;

        public EditorToolsTests(ExaServerFixture exa)
        {
            this.exa = exa;
            // The word list and AutoCorrect.xml ship beside the program; the test runner may run a
            // shadow copy of it from another folder.
            string program = System.IO.Path.GetDirectoryName(typeof(ExaTx).Assembly.Location);
            // A file is copied only when it is missing from the program's folder, so copies that
            // are already there are kept; the source is the test run's base directory.
            foreach (string file in new[] { "en_US_OpenMedSpel.dic", "AutoCorrect.xml" })
                if (!System.IO.File.Exists(System.IO.Path.Combine(program, file)))
                    System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), System.IO.Path.Combine(program, file));
        }

        /// <summary>
        /// The extra text is added to the end of the launch URL, so callers pass whole query parts
        /// such as "&amp;TransTab=Docs"; a test that passes server gets its own fixture instead of
        /// the shared one.
        /// </summary>
        private ExaTx Open(string extra = "", ExaServerFixture server = null)
        {
            return ExaTrans.Tests.Engines.EngineHarness.OnThisThread(() =>
            {
                // Study 1001 opens with 501, 801 and status DRFT, the same values the workflow
                // tests use for this study.
                var form = new ExaTx { rawUrl = (server ?? exa).LaunchUrl(1001, 501, 801, "DRFT") + extra };
                form.Show();
                return form;
            });
        }

        /// <summary>A click on a control, as the mouse gives it (pictures have no PerformClick).</summary>
        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// Calling OnKeyPress runs the control's KeyPress handlers but does not put the character
        /// into the text, so only the changes the handlers make show up in the report.
        /// </summary>
        private static void KeyPress(Control control, char key) =>
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyPressEventArgs(key) });

        /// <summary>
        /// The handler is looked up on ExaTx by its name and gets the report editor as sender and a
        /// single click at (0, 0); callers place the caret with Select before each call.
        /// </summary>
        private static void Mouse(ExaTx form, string handler, MouseButtons button) =>
            typeof(ExaTx).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { ReportEditor(form), new MouseEventArgs(button, 1, 0, 0, 0) });

        /// <summary>Runs the action; each dialog it opens is handed to onDialog once and then closed.</summary>
        private static List<string> WithDialogs(ExaTx form, Action action, Action<Form> onDialog = null)
        {
            var titles = new List<string>();
            // A Windows Forms timer ticks on the UI thread's message loop, so it fires while a
            // modal dialog's own loop runs; this is how dialogs opened with ShowDialog inside the
            // action get closed.
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // ToList takes a copy before any dialog is closed, because closing a form changes
                // Application.OpenForms; the editor form and hidden forms are left alone.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
                {
                    titles.Add(dialog.Text);
                    // onDialog runs before Close, so it can read the dialog's controls or click
                    // its buttons.
                    onDialog?.Invoke(dialog);
                    dialog.Close();
                }
            };
            closer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopping in finally means a failing action does not leave the timer closing
                // dialogs that later code opens.
                closer.Stop();
            }
            // Titles are listed in the order the dialogs were found, one entry for each dialog.
            return titles;
        }

        [Fact]
        public void UndoAndRedoStepThroughMixedEditsExactlyAcrossASave()
        {
            // The DragDropText option is on only while this using block runs.
            using (Option("DragDropText", true))
            using (var form = Open())
            {
                var editor = ReportEditor(form);
                var box = (RichTextBox)editor.Controls[0];
                // The point is 2 pixels right and 4 pixels down from a character's top-left
                // corner, so it falls inside that character.
                Func<int, Point> at = i => box.GetPositionFromCharIndex(i) + new Size(2, 4);
                // texts records every state the undo stack should step back to, starting with the
                // report as it was loaded.
                var texts = new List<string> { editor.Text };

                // Typed at the end: each key is a step; the space autocorrects "teh".
                editor.Select(editor.Text.Length, 0);
                // Four keys give four states; the entry after the space already reads "the "
                // because the space autocorrects the word before it.
                foreach (char key in "teh ")
                {
                    Send(box, 0x102, key);
                    texts.Add(editor.Text);
                }
                Assert.EndsWith(" the ", editor.Text);

                // "chest " dragged to the end (the caret is put where the pointer's move would, as
                // the move handler keeps the option it was compiled with), ALL CAPS on "Patchy", a
                // template at the caret.
                int chest = editor.Text.IndexOf("chest ");
                editor.Select(chest, "chest ".Length);
                Send(box, 0x202, 0, at(chest));
                Send(box, 0x201, 1, at(chest + 2));
                // The caret is moved to the end before the last mouse message, so the drop goes to
                // the end of the text.
                editor.Select(editor.Text.Length, 0);
                Send(box, 0x202, 0, at(editor.Text.Length));
                texts.Add(editor.Text);
                // Taking out "chest " leaves the first line reading "EXAM: CT without" with the
                // next word straight after it.
                Assert.StartsWith("EXAM: CT without", editor.Text);
                editor.Select(editor.Text.IndexOf("Patchy"), "Patchy".Length);
                Click(Field<PictureBox>(form, "btnAllCaps"));
                Assert.Equal("PATCHY", editor.Selection.Text);
                texts.Add(editor.Text);
                editor.Select(editor.Text.IndexOf("FINDINGS"), 0);
                var templates = Field<ComboBox>(form, "cmbTemplate");
                // Choosing the item puts the template in at the caret, just before "FINDINGS", as
                // one more undoable step.
                templates.SelectedItem = templates.Items.Cast<object>().First(i => i.ToString() == "Impression Only");
                texts.Add(editor.Text);
                // The save happens before any undo, so the loops below check that the undo and
                // redo history is still there after a save.
                Click(Field<Button>(form, "btnSave"));

                // The loop starts at Count - 2 because the last entry is the current text; each
                // undo must give back exactly the state before it.
                for (int i = texts.Count - 2; i >= 0; i--)
                {
                    Click(Field<PictureBox>(form, "picboxUndo"));
                    Assert.Equal(texts[i], editor.Text);
                }
                // Redo goes forward again from the second state to the last one, ending on the
                // text as it was when saved.
                for (int i = 1; i < texts.Count; i++)
                {
                    Click(Field<PictureBox>(form, "picboxRedo"));
                    Assert.Equal(texts[i], editor.Text);
                }
                // The original text, four keys, the drag, ALL CAPS and the template make 8 states;
                // all of them being different shows that every step changed the text, so no undo
                // could match the expected text by chance.
                Assert.Equal(8, texts.Distinct().Count());
                form.Close();
            }
        }

        [Fact]
        public void ToolbarFindSpellCheckAndPreviewOpenTheirDialogsOnTheReport()
        {
            using (var form = Open())
            {
                var editor = ReportEditor(form);
                editor.Select(editor.Text.Length, 0);
                // "Pleurl" is the only misspelled word in the report.
                editor.Selection.Text = " Pleurl effusion.";
                var misspelled = new List<string>();

                // Each click opens a modal dialog that WithDialogs closes before the click call
                // returns, so the titles come back in click order, and pictureBox1 is the spell
                // check.
                var titles = WithDialogs(form, () =>
                {
                    Click(Field<PictureBox>(form, "pictureBox1"));
                    Click(Field<PictureBox>(form, "picboxFind"));
                    Click(Field<PictureBox>(form, "btnPreviewReport"));
                }, dialog =>
                {
                    if (dialog.Text == "Spelling")
                        misspelled.AddRange(dialog.Controls.OfType<ListBox>().Single().Items.Cast<string>());
                    if (dialog.Text == "Find")
                    {
                        dialog.Controls.OfType<TextBox>().Single().Text = "lower lobe";
                        // Find next runs while the dialog is still open, so the match is selected
                        // in the editor before the dialog closes.
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Find next").PerformClick();
                    }
                });

                Assert.Equal(new[] { "Spelling", "Find", "Report 1001" }, titles);
                // The word list shipped beside the program knows every other word of the report.
                Assert.Equal(new[] { "Pleurl (" + (editor.Text.IndexOf("Pleurl") + 1) + ")" }, misspelled);
                Assert.Equal("lower lobe", editor.Selection.Text);
                form.Close();
            }
        }

        [Fact]
        public void TypingASeparatorAutocorrectsTheWordJustTypedAndCounts()
        {
            using (var form = Open())
            {
                var editor = ReportEditor(form);
                editor.Select(editor.Text.Length, 0);
                // "Xyzzy" is not in the word list, so it stays in the report as a misspelled word
                // while "teh" is the word that was just typed.
                editor.Selection.Text = " Xyzzy noted, teh";
                editor.Select(editor.Text.Length, 0);

                // AutoCorrect.xml beside the program has teh -> the.
                KeyPress(editor, ' ');
                Assert.EndsWith(" Xyzzy noted, the ", editor.Text);
                // The caret ends after the space that the correction adds at the end.
                Assert.Equal(editor.Text.Length, editor.InputPosition.TextPosition);
                // Words are counted as runs of characters that are not whitespace, shown after "W
                // - ".
                Assert.Equal("W - " + System.Text.RegularExpressions.Regex.Matches(editor.Text, @"\S+").Count, Field<Label>(form, "lblWordCount").Text);

                // A space after a correctly spelled word, while another word is misspelled, changes
                // nothing but the counts.
                editor.Selection.Text = "lungs";
                editor.Select(editor.Text.Length, 0);
                KeyPress(editor, ' ');
                // No space follows "lungs" because a raised key press does not insert its
                // character; only the handlers' own changes appear.
                Assert.EndsWith(" Xyzzy noted, the lungs", editor.Text);
                // The character count is the editor's TextChars count, shown after "Ch - ".
                Assert.Equal("Ch - " + editor.TextChars.Count, Field<Label>(form, "lblChCount").Text);
                form.Close();
            }
        }

        [Fact]
        public void PageDownAndPageUpMoveTheCaretAPage()
        {
            using (var form = Open())
            {
                var editor = ReportEditor(form);
                editor.Select(editor.Text.Length, 0);
                // Two hundred extra lines make the report longer than two pages.
                editor.Selection.Text = string.Concat(Enumerable.Range(1, 200).Select(i => "\nLine " + i));
                editor.Select(0, 0);
                // ScrollTo brings the caret into view, so the page shown is the first one.
                editor.InputPosition.ScrollTo();
                Assert.True(editor.Pages > 2);

                // Each click moves from the page shown in the middle of the editor.
                Click(Field<Button>(form, "btnPageDown"));
                // More than 10 lines is a lower limit for one page's move, not an exact page
                // length.
                Assert.True(editor.InputPosition.Line > 10);
                editor.Select(editor.Text.Length, 0);
                // Scrolling to the end shows the last page, so page up has a whole page above it
                // to move into.
                editor.InputPosition.ScrollTo();
                int last = editor.InputPosition.Line;
                Click(Field<Button>(form, "btnPageUp"));
                Assert.True(editor.InputPosition.Line < last - 10);
                form.Close();
            }
        }

        [Fact]
        public void DraggingSelectedTextMovesItToTheDropPoint()
        {
            using (Option("DragDropText", true))
            using (var form = Open())
            {
                var editor = ReportEditor(form);
                int at = editor.Text.IndexOf("Patchy ");
                editor.Select(at, "Patchy ".Length);
                // The mouse goes up over "Patchy ", then down inside the selection two characters
                // in, then up at the end of the text, where the dropped text ends up.
                Mouse(form, "textControl1_MouseUp", MouseButtons.Left);
                editor.Select(at + 2, 0);
                Mouse(form, "textControl1_MouseDown", MouseButtons.Left);
                editor.Select(editor.Text.Length, 0);
                Mouse(form, "textControl1_MouseUp", MouseButtons.Left);

                // "Patchy " is gone from after "FINDINGS: ", so the text was moved and not copied.
                Assert.Contains("FINDINGS: opacity in", editor.Text);
                // Trailing newlines are trimmed because the report can end with line breaks after
                // the dropped text.
                Assert.EndsWith("Patchy ", editor.Text.TrimEnd('\n'));
                form.Close();
            }
        }

        [Theory]
        [InlineData("Prior%20Reports", "tabPriorReports", "wbPriors", "/studyReports?study_id=1001&uid=11&cid=1&session_id=base-7e61b0a3")]
        [InlineData("Docs", "tabDocuments", "wbDocs", "/studyDocuments?study_id=1001&user_id=11&company_id=1&session_id=base-7e61b0a3")]
        public void TransTabOfTheLaunchUrlOpensThatTabOnTheServersPage(string transTab, string tab, string view, string page)
        {
            using (var form = Open("&TransTab=" + transTab))
            {
                var tabs = Field<TabControl>(form, "tabControl1");
                Assert.Same(Field<TabPage>(form, tab), tabs.SelectedTab);
                var web = Field<Microsoft.Web.WebView2.WinForms.WebView2>(form, view);
                // Pump polls until the WebView2 has a source, and returns false if that does not
                // happen in time.
                Assert.True(Pump(() => web.Source != null));
                // Only the start of the address is compared, so anything added after the expected
                // query does not matter.
                Assert.StartsWith($"http://127.0.0.1:{exa.Port}{page}", web.Source.ToString());
                form.Close();
            }
        }

        [Fact]
        public void MonitorTabDrawsOneButtonPerScreenAndAClickSavesTheWindowsScreen()
        {
            using (var form = Open())
            {
                var tab = Field<TabPage>(form, "tabMonitorSettings");
                var template = Field<Button>(form, "btnMonitor");
                Field<TabControl>(form, "tabControl1").SelectedTab = tab;
                // Drawn again for an unknown setup screen: the template stays, plus "Not connected".
                typeof(ExaTx).GetMethod("LoadMonitorSettingsTab", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { "DISPLAY-GONE" });

                // The template button is kept on the tab and is not disposed when the buttons are
                // drawn again.
                Assert.False(template.IsDisposed);
                var buttons = tab.Controls.OfType<Button>().Where(b => b != template).ToList();
                // There is one button for each connected screen and one more for the setup screen
                // that is not connected.
                Assert.Equal(Screen.AllScreens.Length + 1, buttons.Count);
                Assert.StartsWith("Not connected monitor", buttons.Last().Text);

                form.Location = new Point(200, 150);
                // The first button belongs to screen 0; clicking it moves the form off (200, 150)
                // and saves that screen's device name.
                buttons.First().PerformClick();
                Assert.NotEqual(new Point(200, 150), form.Location);
                // Read from the file the editor writes it to.
                var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                Assert.Equal(Screen.AllScreens[0].DeviceName, config.AppSettings.Settings["ScreenName"]?.Value);
                // Clicking draws the buttons again, and their number stays the same.
                Assert.Equal(Screen.AllScreens.Length + 1, tab.Controls.OfType<Button>().Count(b => b != template));
                form.Close();
            }
        }

        [Theory]
        [InlineData(null, -1)]
        [InlineData("0", 0)]
        [InlineData("99", -1)]
        [InlineData("DISPLAY-GONE", -1)]
        public void MonitorIdentifierIsAScreensDeviceNameOrIndex(string id, int index)
        {
            // "0" is read as a screen index; null, the index "99" that is out of range, and an
            // unknown device name all give null.
            Assert.Equal(index < 0 ? null : Screen.AllScreens[index], Util.screenWithIdentifier(id));
            // A device name finds its screen in Screen.AllScreens.
            Assert.Same(Screen.AllScreens[0], Util.screenWithIdentifier(Screen.AllScreens[0].DeviceName));
        }

        [Fact]
        public void OptionsChangesAreSavedToTheServerAndApplied()
        {
            using (var form = Open())
            {
                var options = Field<Control>(form, "userSettingsControl");
                var approvals = Field<CheckBox>(form, "chkEnableApprovals");
                // The settings panel holds its controls at several depths, so the checkbox is
                // found by its caption among all nested controls.
                var box = Descendants(options).OfType<CheckBox>().Single(c => c.Text == "Show \"Enable Approvals\"");
                box.Checked = !box.Checked;
                // Pump polls because the checkbox and the theme may be applied to the form a
                // little later.
                Assert.True(Pump(() => approvals.Visible == box.Checked));
                Descendants(options).OfType<ComboBox>().First(c => c.Items.Contains("Dark")).SelectedItem = "Dark";
                Assert.True(Pump(() => form.BackColor.GetBrightness() < 0.5));

                // A separate client reads back what the form stored on the server for user 11.
                var client = new VALDATOR.ExaTrans.WinApp.Exa.ExaClient($"http://127.0.0.1:{exa.Port}", "exat-5d2f9c41", "csrf-tk-3f8a21", "csrf-ck-91c4d7");
                // The async call runs on a thread-pool thread through Task.Run, so blocking on
                // Result does not deadlock the UI thread's synchronization context.
                var saved = System.Threading.Tasks.Task.Run(() => client.GetUserSettingsAsync(11)).Result;
                Assert.Equal("Dark", saved.Theme);
                Assert.Equal(box.Checked, saved.ShowEnableApprovals);

                // Switching back to Light checks that a change in the other direction is applied
                // too, with brightness going back above 0.5.
                Descendants(options).OfType<ComboBox>().First(c => c.Items.Contains("Dark")).SelectedItem = "Light";
                Assert.True(Pump(() => form.BackColor.GetBrightness() > 0.5));
                form.Close();
            }
        }

        /// <summary>
        /// Depth first: each control comes before its children, and the parent itself is not
        /// included.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        [Fact]
        public void ThemeColoursEveryNestedControlButThoseTaggedNoStyle()
        {
            var inner = new TextBox();
            var skipped = new Button { Tag = "NoStyle", BackColor = Color.LightGreen };
            var nested = new Button();
            var panel = new Panel();
            var group = new GroupBox();
            group.Controls.Add(nested);
            // inner sits inside the NoStyle button, so the test checks that a skipped control's
            // children are still styled.
            skipped.Controls.Add(inner);
            panel.Controls.AddRange(new Control[] { group, skipped });

            // Theme is internal to the program.
            var themes = (System.Collections.IDictionary)typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Theme").GetField("StandardThemes").GetValue(null);
            var dark = themes["Dark"];
            Color Colour(string name) => (Color)dark.GetType().GetProperty(name).GetValue(dark);
            // Apply is given only the panel and must reach the group's button and the text box
            // inside the skipped button.
            dark.GetType().GetMethod("Apply").Invoke(dark, new object[] { panel });

            Assert.Equal(Colour("ButtonBackColor"), nested.BackColor);
            Assert.Equal(Colour("ControlBackColor"), group.BackColor);
            Assert.Equal(Colour("TextBoxBackColor"), inner.BackColor);
            Assert.Equal(Color.LightGreen, skipped.BackColor);
        }

        /// <summary>The program carries 3.0.0.0, the seed's version; a newer one on the server turns the label red.</summary>
        [Theory]
        [InlineData("3.0.0.0", false)]
        [InlineData("3.1.0.0", true)]
        public void VersionLabelIsRedWhenTheServersVersionIsNewerAndAClickOffersIt(string serverVersion, bool newer)
        {
            // The replace only works if the seed holds this exact version text; if it does not,
            // the server keeps reporting 3.0.0.0.
            using (var server = new ExaServerFixture(seed => seed.Replace("\"exatrans_version\": \"3.0.0.0\"", $"\"exatrans_version\": \"{serverVersion}\"")))
            using (var form = Open(server: server))
            {
                var label = Field<Label>(form, "lblVersion");
                Assert.Equal("3.0.0.0", label.Text);
                Assert.Equal(newer, label.BackColor == Color.Red);
                Assert.Equal(newer, form.needsUpdate);
                // A click opens one dialog only when a newer version is on offer; otherwise no
                // dialog opens.
                var offered = WithDialogs(form, () => Click(label));
                Assert.Equal(newer ? 1 : 0, offered.Count);
                form.Close();
            }
        }

        [Theory]
        [InlineData("0.0.0.0", "3.0.0.0", -1)]
        [InlineData("3.0.0.0", "3.0.0.0", 0)]
        [InlineData("4.1.0.0", "3.0.0.0", 1)]
        [InlineData("not a version", "3.0.0.0", 0)]
        public void VersionComparisonIsOlderEqualOrNewer(string local, string server, int sign)
        {
            // Only the sign is checked: text that is not a version compares as equal, so it never
            // counts as older.
            Assert.Equal(sign, Math.Sign(new VerCheck().Compare(local, server)));
        }
    }
}
