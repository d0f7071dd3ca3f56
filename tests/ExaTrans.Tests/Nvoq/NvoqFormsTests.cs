using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VALDATOR.ExaTrans.WinApp;
using VALDATOR.ExaTrans.WinApp.Common;
using Xunit;
using static ExaTrans.Tests.Nvoq.NvoqHarness;

namespace ExaTrans.Tests.Nvoq
{
    /// <summary>
    /// The nVoq Vocabulary and Substitutions forms against the nVoq stand-in's REST API.
    /// </summary>
    [Collection("Editor")]
    public class NvoqFormsTests : IClassFixture<NvoqHarness>
    {
        private readonly NvoqHarness nvoq;

        public NvoqFormsTests(NvoqHarness nvoq)
        {
            this.nvoq = nvoq;
            new nVoqApiCall().SetnVoqParams("nvoquser", "nvoqpass", $"http://127.0.0.1:{nvoq.HttpPort}/api");
        }

        /// <summary>
        /// Runs the action while answering every message box (and closing every other dialog)
        /// that opens over the given forms; returns what the boxes said or which forms opened.
        /// </summary>
        private static List<string> Answering(Action action, DialogResult answer, params Form[] own)
        {
            var shown = new List<string>();
            var closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !own.Contains(f)).ToList())
                {
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(box);
                    shown.Add((string)text ?? box.GetType().Name);
                    box.DialogResult = answer;
                    box.Close();
                }
            };
            closer.Start();
            try
            {
                action();
            }
            finally
            {
                closer.Stop();
            }
            return shown;
        }

        private static List<string> Column(DataGridView grid, string name) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[name].Value?.ToString()).ToList();

        private static void ClickLink(Form form, DataGridView grid, string handler, string link, int row)
        {
            int column = grid.Columns.Cast<DataGridViewColumn>().First(c => c is DataGridViewLinkColumn l && l.Text == link).Index;
            Call(form, handler, grid, new DataGridViewCellEventArgs(column, row));
        }

        [Fact]
        public void OptionsTabOpensTheVocabularyAndSubstitutionsForms()
        {
            using (var form = nvoq.Open())
            {
                var options = Field<Control>(form, "userSettingsControl");
                ((TabControl)options.Parent.Parent).SelectedTab = (TabPage)options.Parent;
                var opened = Answering(() =>
                {
                    foreach (var name in new[] { "Vocabulary", "Substitutions" })
                        Engines.EngineHarness.FindButton(options, name).PerformClick();
                }, DialogResult.Cancel, form);

                Assert.Equal(new[] { "VocabularyList", "Substitutions" }, opened);
                form.Close();
            }
        }

        [Fact]
        public void VocabularyFormListsAddsUpdatesDeletesAndImports()
        {
            using (var form = new VocabularyList())
            {
                form.Show();
                var grid = Field<DataGridView>(form, "dgvVocabulary");
                Assert.Equal(new[] { "Dr. Reader" }, Column(grid, "written"));

                Field<TextBox>(form, "txtWritten").Text = "Hemangioma";
                Field<TextBox>(form, "txtSoundsLike").Text = "hem angioma";
                Assert.Equal(new[] { "Vocabulary updated" }, Answering(() => Field<Button>(form, "btnSave").PerformClick(), DialogResult.OK, form));
                Assert.Equal(new[] { "Dr. Reader", "Hemangioma" }, Column(grid, "written"));

                ClickLink(form, grid, "dgvVocabulary_CellContentClick", "Edit", 1);
                Assert.Equal("Update", Field<Button>(form, "btnSave").Text);
                Field<TextBox>(form, "txtSoundsLike").Text = "hemangioma";
                Answering(() => Field<Button>(form, "btnSave").PerformClick(), DialogResult.OK, form);
                Assert.Equal(new[] { "doctor reader", "hemangioma" }, Column(grid, "soundsLike"));

                Answering(() => ClickLink(form, grid, "dgvVocabulary_CellContentClick", "Delete", 1), DialogResult.Yes, form);
                Assert.Equal(new[] { "Dr. Reader" }, Column(grid, "written"));

                Answering(() => form.ImportData(new[] { "written,soundsLike,id", "Dr. Reader,doctor reader,v1", "\"Kerley B\",kerley bee," }), DialogResult.OK, form);
                Assert.Equal(new[] { "Dr. Reader", "Kerley B" }, Column(grid, "written"));

                Field<RadioButton>(form, "rdbOrganization").Checked = true;
                Call(form, "rdbOrganization_Click", form, EventArgs.Empty);
                Assert.Equal(new[] { "CT" }, Column(grid, "written"));
                form.Close();
            }
        }

        [Fact]
        public void SubstitutionsFormListsAddsUpdatesAndDeletes()
        {
            using (var form = new Substitutions())
            {
                form.Show();
                var grid = Field<DataGridView>(form, "dgvSubstitutions");
                Assert.Equal(new[] { "X-ray" }, Column(grid, "replacement"));

                Field<TextBox>(form, "txtOriginal").Text = "c t";
                Field<TextBox>(form, "txtReplacement").Text = "CT";
                Answering(() => Field<Button>(form, "btnSave").PerformClick(), DialogResult.OK, form);
                ClickLink(form, grid, "dgvSubstitutions_CellContentClick", "Edit", 1);
                Field<TextBox>(form, "txtReplacement").Text = "CT scan";
                Answering(() => Field<Button>(form, "btnSave").PerformClick(), DialogResult.OK, form);
                Assert.Equal(new[] { "X-ray", "CT scan" }, Column(grid, "replacement"));

                Answering(() => ClickLink(form, grid, "dgvSubstitutions_CellContentClick", "Delete", 0), DialogResult.Yes, form);
                Assert.Equal(new[] { "CT scan" }, Column(grid, "replacement"));
                form.Close();
            }
        }
    }
}
