/*
 * Drives the nVoq Vocabulary and Substitutions forms against the REST API the harness serves on a
 * local port. The tests cover listing entries into grids, saving new ones, editing through the
 * grid's Edit link, and deleting through the Delete link with the confirmation answered Yes. They
 * also cover importing CSV rows and switching between the organization and account lists. The
 * constructor points nVoqApiCall at the harness before any form is created, since the grids
 * already hold server data once a form is shown. Column and ClickLink read a grid and click it the
 * way a user would.
 */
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
            // Set for every test instance, so each test's forms talk to this harness's port with
            // these credentials.
            new nVoqApiCall().SetnVoqParams("nvoquser", "nvoqpass", $"http://127.0.0.1:{nvoq.HttpPort}/api");
        }


        /// <summary>
        /// Reads one named column from every row in display order, giving null for an empty cell.
        /// </summary>
        private static List<string> Column(DataGridView grid, string name) =>
            grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[name].Value?.ToString()).ToList();

        /// <summary>A left click on the link's word, given to the grid as the mouse's down and up messages.</summary>
        private static void ClickLink(DataGridView grid, string link, int row)
        {
            // Finds the link column by its link text, so the Edit and Delete columns are found
            // wherever they sit; First throws if none matches.
            int column = grid.Columns.Cast<DataGridViewColumn>().First(c => c is DataGridViewLinkColumn l && l.Text == link).Index;
            var cell = grid.GetCellDisplayRectangle(column, row, false);
            // Eight pixels in from the cell's left edge and halfway down, so the point falls on
            // the link text near the start of the cell.
            var at = new System.Drawing.Point(cell.X + 8, cell.Y + cell.Height / 2);
            // 0x201 and 0x202 are the left button down and up messages; the 1 passed with each
            // marks the left button as held.
            foreach (int message in new[] { 0x201, 0x202 })
                Engines.EngineHarness.Send(grid, message, 1, at);
        }

        [Fact]
        public void OptionsTabOpensTheVocabularyAndSubstitutionsForms()
        {
            using (var form = nvoq.Open())
            {
                var options = Field<Control>(form, "userSettingsControl");
                ((TabControl)options.Parent.Parent).SelectedTab = (TabPage)options.Parent;
                var opened = Engines.EngineHarness.Answering(DialogResult.Cancel, () =>
                {
                    foreach (var name in new[] { "Vocabulary", "Substitutions" })
                        Engines.EngineHarness.FindButton(options, name).PerformClick();
                });

                // Answering returns the names of the two forms that were shown, in click order,
                // each dismissed with Cancel.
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
                // The personal list starts with one entry from the server, and its id column is
                // kept out of view.
                Assert.Equal(new[] { "Dr. Reader" }, Column(grid, "written"));
                Assert.False(grid.Columns["id"].Visible);

                Field<TextBox>(form, "txtWritten").Text = "Hemangioma";
                Field<TextBox>(form, "txtSoundsLike").Text = "hem angioma";
                // Saving new text reports "Vocabulary updated", and the grid reloads with the new
                // entry appended as row 1.
                Assert.Equal(new[] { "Vocabulary updated" }, Engines.EngineHarness.Answering(DialogResult.OK, () => Field<Button>(form, "btnSave").PerformClick()));
                Assert.Equal(new[] { "Dr. Reader", "Hemangioma" }, Column(grid, "written"));

                // Row 1 is the entry just added; its Edit link loads it into the text boxes and
                // relabels Save as Update.
                ClickLink(grid, "Edit", 1);
                Assert.Equal("Update", Field<Button>(form, "btnSave").Text);
                Field<TextBox>(form, "txtSoundsLike").Text = "hemangioma";
                Engines.EngineHarness.Answering(DialogResult.OK, () => Field<Button>(form, "btnSave").PerformClick());
                // The update changed only row 1's sounds-like value; row 0 is untouched.
                Assert.Equal(new[] { "doctor reader", "hemangioma" }, Column(grid, "soundsLike"));

                // Yes answers the delete confirmation, removing row 1 again.
                Engines.EngineHarness.Answering(DialogResult.Yes, () => ClickLink(grid, "Delete", 1));
                Assert.Equal(new[] { "Dr. Reader" }, Column(grid, "written"));

                // A header and two data rows are imported. The first has the same values as the
                // existing entry, and the second has a quoted written value and an empty id. The
                // grid ends with two rows, the quotes removed, and no duplicate.
                Engines.EngineHarness.Answering(DialogResult.OK, () => form.ImportData(new[] { "written,soundsLike,id", "Dr. Reader,doctor reader,v1", "\"Kerley B\",kerley bee," }));
                Assert.Equal(new[] { "Dr. Reader", "Kerley B" }, Column(grid, "written"));

                // Checking the radio button alone is not relied on; the click handler is then
                // called directly, and it loads the organization list, which holds only CT.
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
                // Saves "c t" → "CT" as row 1, which the Edit link then opens for the replacement
                // change.
                Engines.EngineHarness.Answering(DialogResult.OK, () => Field<Button>(form, "btnSave").PerformClick());
                ClickLink(grid, "Edit", 1);
                Field<TextBox>(form, "txtReplacement").Text = "CT scan";
                Engines.EngineHarness.Answering(DialogResult.OK, () => Field<Button>(form, "btnSave").PerformClick());
                Assert.Equal(new[] { "X-ray", "CT scan" }, Column(grid, "replacement"));

                // Yes confirms deleting row 0, the X-ray entry.
                Engines.EngineHarness.Answering(DialogResult.Yes, () => ClickLink(grid, "Delete", 0));
                Assert.Equal(new[] { "CT scan" }, Column(grid, "replacement"));
                // Clicking the account option leaves the grid showing just the edited entry.
                Field<RadioButton>(form, "rdbAccount").PerformClick();
                Assert.Equal(new[] { "CT scan" }, Column(grid, "replacement"));
                form.Close();
            }
        }
    }
}
