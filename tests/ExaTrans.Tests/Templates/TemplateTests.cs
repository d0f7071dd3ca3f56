/*
 * Exercises the editor's template features against the fixture's server, with the form opened on
 * study 1001. The tests cover inserting a template at the caret, listing templates for the
 * modality or all of them, and creating, updating and deleting a template in the manager. They
 * also cover repainting its panel, choosing a facility, saving flags and findings, merging rich
 * fields, the on-disk template cache and macro keyword normalising. The constructor writes
 * DateFormat into the executable's configuration and Dispose resets it, so every test sees
 * yyyy-MM-dd dates. Private form members are reached by name through reflection, so those names
 * are part of what the tests depend on.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;

namespace ExaTrans.Tests.Templates
{
    /// <summary>
    /// Templates, the template manager, facility, flags and findings of the editor, opened on study
    /// 1001 (CT, Doe Jane, DOB 05/12/1961) of the Exa stand-in, with DateFormat yyyy-MM-dd.
    /// </summary>
    [Collection("Editor")]
    public class TemplateTests : IClassFixture<ExaServerFixture>, IDisposable
    {
        /// <summary>
        /// The flags include Public as well, so Get and Run also find public members.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        private readonly ExaServerFixture exa;

        public TemplateTests(ExaServerFixture exa)
        {
            this.exa = exa;
            SetDateFormat("yyyy-MM-dd");
        }

        public void Dispose() => SetDateFormat("");

        private static void SetDateFormat(string format)
        {
            // The entry is removed before it is added, so the new value replaces any earlier one.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings.Remove("DateFormat");
            config.AppSettings.Settings.Add("DateFormat", format);
            config.Save(ConfigurationSaveMode.Modified);
            // As ExaServerFixture does: a fresh client configuration reads the file again.
            var system = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            // The ?. skips the swap where the field is absent, leaving only the section refresh.
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, Activator.CreateInstance(system, true));
            ConfigurationManager.RefreshSection("appSettings");
        }

        private string Host => $"http://127.0.0.1:{exa.Port}";

        private ExaTx Open()
        {
            var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") };
            form.Show();
            return form;
        }

        private static T Get<T>(ExaTx form, string field) => (T)typeof(ExaTx).GetField(field, Private).GetValue(form);

        /// <summary>
        /// Calls a handler by name the way an event would, with a null sender and empty args, so
        /// the handler must not rely on its sender.
        /// </summary>
        private static void Run(ExaTx form, string handler) =>
            typeof(ExaTx).GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Selects an item by its display text; First throws if no item matches, which fails the
        /// test.
        /// </summary>
        private static void Choose(ComboBox combo, string name) =>
            combo.SelectedItem = combo.Items.Cast<object>().First(i => i.ToString() == name);

        [Fact]
        public void TemplateIsMergedAtTheCaretWithDatesInDateFormatThenTheFirstFieldIsSelected()
        {
            using (var form = Open())
            {
                var tx = Get<TXTextControl.TextControl>(form, "textControl1");
                // The caret is placed at the start of FINDINGS with nothing selected, so the
                // merged template must land directly before that word.
                tx.Selection.Start = tx.Text.IndexOf("FINDINGS");
                tx.Selection.Length = 0;

                Choose(Get<ComboBox>(form, "cmbTemplate"), "CT Chest Normal");

                Assert.StartsWith("EXAM: CT chest without contrast.", tx.Text);
                Assert.Contains("PATIENT: Doe, Jane A   DOB: 1961-05-12", tx.Text);
                Assert.Contains("[No acute cardiopulmonary disease.]FINDINGS: Patchy", tx.Text);
                Assert.Equal("[No acute cardiopulmonary disease.]", tx.Selection.Text);
                // Inserting a template also leaves a report entry in CacheManager under a key that
                // ends with the host.
                Assert.NotNull(CacheManager.getInstance().getCacheItem("report", "1.201." + Host, "2026-11-02T10:15:00"));
                form.Close();
            }
        }

        [Fact]
        public void AllTemplatesBoxListsEveryTemplateAndPlainAndHtmlTemplatesInsert()
        {
            using (var form = Open())
            {
                var combo = Get<ComboBox>(form, "cmbTemplate");
                var all = Get<CheckBox>(form, "cbAllTemplate");
                // With the box unchecked the list holds the placeholder and two templates;
                // checking it adds others, and unchecking brings the count back to three.
                Assert.Equal(new[] { "Select", "CT Chest Normal", "Impression Only" }, combo.Items.Cast<object>().Select(i => i.ToString()));

                all.Checked = true;
                Assert.Contains("MR Brain Normal", combo.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Contains("Chest X-Ray Two Views", combo.Items.Cast<object>().Select(i => i.ToString()));
                var tx = Get<TXTextControl.TextControl>(form, "textControl1");
                Choose(combo, "MR Brain Normal");
                Assert.Contains("FINDINGS: No mass, hemorrhage or acute infarct. [ ]", tx.Text);
                // After a plain template is inserted, its empty field "[ ]" is selected; the HTML
                // template after it goes in as formatted text, so no tags remain.
                Assert.Equal("[ ]", tx.Selection.Text);
                Choose(combo, "Chest X-Ray Two Views");
                Assert.Contains("Heart and mediastinum are normal.", tx.Text);
                Assert.DoesNotContain("<b>", tx.Text);

                all.Checked = false;
                Assert.Equal(3, combo.Items.Count);
                form.Close();
            }
        }

        [Fact]
        public void TemplateManagerCreatesUpdatesAndDeletesATemplateOnTheServer()
        {
            using (var form = Open())
            {
                Run(form, "btnTemplate_Click");
                Assert.True(Get<Panel>(form, "pnlTemplate").Visible);
                var modalities = Get<CheckedListBox>(form, "chkModalityAddList");
                // The manager opens with the study's modality already checked, and the saved
                // template carries the modality id "1".
                Assert.Equal(new[] { "CT" }, modalities.CheckedItems.Cast<object>().Select(m => m.ToString()));

                Get<TextBox>(form, "txtTemplateName").Text = "Lung Nodule";
                Get<TextBox>(form, "txtMacroKeyword").Text = "Lung Nodule";
                Run(form, "btnTemplateSave_Click");
                // Passing true as the last argument lists all templates, so the new one is found
                // whatever its modality.
                var created = form.api.GetAllReportTemplates(Host, 1, 11, true).Single(t => t.Name == "Lung Nodule");
                Assert.Equal(new object[] { "1" }, created.Modalities.ToArray());
                // The keyword typed as "Lung Nodule" is stored lower-cased in the macro list.
                Assert.Contains(form.api.macroList, m => m.MacroKeyword == "lung nodule" && m.Name == "Lung Nodule");
                Assert.False(Get<Panel>(form, "pnlTemplate").Visible);

                Run(form, "btnTemplate_Click");
                var tabs = Get<TabControl>(form, "tcTM");
                tabs.SelectedTab = Get<TabPage>(form, "tpTMUpdate");
                var update = Get<ComboBox>(form, "ddTMUpdate");
                Choose(update, "Lung Nodule");
                Assert.Equal("lung nodule", Get<TextBox>(form, "txtMacroKeywordUpdate").Text);
                Get<TextBox>(form, "txtMacroKeywordUpdate").Text = "nodule follow up";
                Run(form, "btnTMUpdate_Click");
                Assert.Contains(form.api.macroList, m => m.MacroKeyword == "nodule follow up");

                Run(form, "btnTemplate_Click");
                tabs.SelectedTab = Get<TabPage>(form, "tpTMDelete");
                Choose(Get<ComboBox>(form, "ddTMDelete"), "Lung Nodule");
                // Deleting asks for confirmation in a modal box that blocks the handler call; this
                // timer runs on the UI thread while the box is shown and answers every modal form
                // with Yes, so the call can return.
                var answer = new Timer { Interval = 200 };
                answer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        box.DialogResult = DialogResult.Yes;
                };
                answer.Start();
                Run(form, "btnTMDelete_Click");
                answer.Dispose();
                Assert.DoesNotContain(form.api.GetAllReportTemplates(Host, 1, 11, true), t => t.Name == "Lung Nodule");

                Run(form, "btnTemplate_Click");
                Run(form, "picCancel_Click");
                Assert.False(Get<Panel>(form, "pnlTemplate").Visible);
                form.Close();
            }
        }

        /// <summary>A repaint of part of the template manager keeps the whole panel in view, rounded at its corners.</summary>
        [Fact]
        public void TemplateManagerStaysWholeWhenPartOfItIsRepainted()
        {
            using (var form = Open())
            {
                Run(form, "btnTemplate_Click");
                var panel = Get<Panel>(form, "pnlTemplate");
                for (int i = 0; i < 10; i++)
                    Application.DoEvents();

                // Only a small rectangle is invalidated, yet the region's bounds must still span
                // the whole client area less one pixel on the far sides.
                panel.Invalidate(new System.Drawing.Rectangle(20, 20, 40, 30));
                panel.Update();

                using (var graphics = panel.CreateGraphics())
                    Assert.Equal(new System.Drawing.Rectangle(0, 0, panel.ClientSize.Width - 1, panel.ClientSize.Height - 1), System.Drawing.Rectangle.Round(panel.Region.GetBounds(graphics)));
                form.Close();
            }
        }

        [Fact]
        public void FacilityChoiceReloadsTheReportFormatThroughTheCache()
        {
            using (var form = Open())
            {
                // Clearing facilityID and settingsDetails, then passing through index -1, makes
                // choosing index 0 a real selection change that must fetch the settings again.
                typeof(ExaTx).GetField("facilityID", Private).SetValue(form, "");
                typeof(ExaTx).GetField("settingsDetails", Private).SetValue(form, null);
                var facility = Get<ComboBox>(form, "cmbFacility");
                facility.SelectedIndex = -1;
                facility.SelectedIndex = 0;

                Assert.Equal("3", typeof(ExaTx).GetField("facilityID", Private).GetValue(form));
                Assert.NotNull(typeof(ExaTx).GetField("settingsDetails", Private).GetValue(form));
                // The report format is cached under a key built from the study id, NSI and
                // facility id 3, and the stored response carries no error.
                Assert.Contains("\"err\":null", CacheManager.getInstance().getCacheItem("reportformat", "1001.NSI.3", null).Value);
                Assert.Contains("Patchy opacity", Get<TXTextControl.TextControl>(form, "textControl1").Text);
                form.Close();
            }
        }

        [Fact]
        public void FlagsFindingAndReportCountComeFromTheStudyAndChangesAreSaved()
        {
            using (var form = Open())
            {
                var flags = Get<CheckedComboBox>(form, "ccb");
                Assert.Equal(new[] { 1 }, flags.CheckedItems.Cast<CCBoxItem>().Select(f => f.Value));
                Assert.Equal("1", Get<ComboBox>(form, "cmbReportCount").SelectedItem);

                // Checking flag 3 and closing the drop-down saves the flags, and choosing a
                // finding saves it too; the study is then read back from the server to see both
                // changes.
                flags.SetItemChecked(flags.Items.Cast<CCBoxItem>().ToList().FindIndex(f => f.Value == 3), true);
                Run(form, "ccb_DropDownClosed");
                Choose(Get<ComboBox>(form, "cmbFindings"), "Pneumothorax");

                var study = RemoteCall.Send(form.url.Replace("cmd/NSI", "study_transcription/1001"), "screen_name=exa_trans", "GET",
                    form.TranscriptionObj.csrfToken, form.TranscriptionObj.csrfCookie);
                Assert.Contains("\"flag_id\":[\"1\",\"3\"]", study);
                Assert.Contains("\"critical_finding_id\":\"1\"", study);
                form.Close();
            }
        }

        [Fact]
        public void RichMergeFieldIsMergedAsFormattedContent()
        {
            using (var form = Open())
            {
                // A template with a Medications field is saved, and the form's data table gets a
                // Medications column holding HTML, so the merge must insert it as formatted text
                // without tags.
                form.api.SaveReportTemplate(Host, 1, 11, @"{\rtf1\ansi MEDS: \'abMedications\'bb\par}", "Medication List", true, false, "4", "");
                var dTable = Get<System.Data.DataTable>(form, "dTable");
                dTable.Columns.Add("Medications");
                dTable.Rows[0]["Medications"] = "<p><b>Aspirin</b> 81 mg daily</p>";
                var all = Get<CheckBox>(form, "cbAllTemplate");
                all.Checked = true;

                Choose(Get<ComboBox>(form, "cmbTemplate"), "Medication List");

                var text = Get<TXTextControl.TextControl>(form, "textControl1").Text;
                Assert.Contains("MEDS: Aspirin 81 mg daily", text);
                Assert.DoesNotContain("<b>", text);
                form.Close();
            }
        }

        [Fact]
        public void ReportTemplateHandlerFetchesTemplatesOnceIntoItsDiskCache()
        {
            using (var form = Open())
            {
                var handler = new ReportTemplateHandler(form.url, "h9-" + exa.Port);
                // The cache folder path is read from the handler itself; the second fetch
                // returning "cached" shows that a file already on disk is used instead of the
                // server.
                var cache = (string)typeof(ReportTemplateHandler).GetField("cachepath", Private).GetValue(handler);
                try
                {
                    Assert.StartsWith(@"{\rtf1", System.Text.Encoding.UTF8.GetString(handler.GetReportTemplate("201")));
                    File.WriteAllText(cache + "201.txd", "cached");
                    Assert.Equal("cached", System.Text.Encoding.UTF8.GetString(handler.GetReportTemplate("201")));

                    // Saving all templates overwrites 201 from the server and also writes 204, so
                    // files are refreshed from the server here.
                    handler.SaveAllReportTemplates(Get<ComboBox>(form, "cmbTemplate"));
                    Assert.StartsWith(@"{\rtf1", File.ReadAllText(cache + "201.txd"));
                    Assert.True(File.Exists(cache + "204.txd"));
                }
                finally
                {
                    // Under Mono the backslash path is one file name in the working folder.
                    foreach (var id in new[] { "201", "204" })
                        File.Delete(cache + id + ".txd");
                    if (Directory.Exists(cache))
                        Directory.Delete(cache, true);
                }
                form.Close();
            }
        }

        /// <summary>
        /// Normalising lower-cases, treats punctuation as a separator and trims, so "  Chest,
        /// X-Ray! " becomes "chest x ray"; null gives "".
        /// </summary>
        [Theory]
        [InlineData("Normal Chest CT", "normal chest ct")]
        [InlineData("  Chest, X-Ray! ", "chest x ray")]
        [InlineData(null, "")]
        public void MacroKeywordsAreNormalised(string keyword, string expected)
        {
            Assert.Equal(expected, TemplateListItem.NormalizeMacroKeyword(keyword));
            // The constructor applies the same normalising to the keyword it is given.
            Assert.Equal(expected, new TemplateListItem("7", "Some Template", "", null, keyword).MacroKeyword);
        }

        [Fact]
        public void OnlyAllTemplatesListsGlobalOnesButEveryKeywordIsAMacro()
        {
            // ApiCalls is built by hand, with no form, to test the list calls on their own.
            var api = new ApiCalls { sessionId = "exat-5d2f9c41", basesessionId = "base-7e61b0a3", csrfToken = "csrf-tk-3f8a21", csrfCookie = "csrf-ck-91c4d7" };

            // MR Brain Normal is left out of the default list but still enters macroList with its
            // keyword, so its keyword works as a macro even though the template appears only in
            // the all list.
            Assert.Equal(new[] { "Select", "Chest X-Ray Two Views", "CT Chest Normal" }, api.GetAllReportTemplates(Host, 1, 11).Select(t => t.Name).Take(3));
            Assert.Contains(api.macroList, m => m.Name == "MR Brain Normal" && m.MacroKeyword == "normal brain");
            Assert.Contains(api.GetAllReportTemplates(Host, 1, 11, true), t => t.Name == "MR Brain Normal");
            // The modality call for study 1001 gives the same three items the form's box shows
            // when All is unchecked.
            Assert.Equal(new[] { "Select", "CT Chest Normal", "Impression Only" }, api.GetTransTemplatesByModalityBP(Host, 1, 1001, 11).Select(t => t.Name));
        }
    }
}
