/*
 * Shows the vocabulary entries, each a written form with a sounds-like form, in a grid at account
 * or organization level, and lets the user add, edit, delete, import from CSV and export to CSV.
 * Every change goes through api.UpdateVocabulary with the level flag and OrganizationID: scope 0
 * for entries without an id (typed or imported), 1 for an edit carrying the selected row's id, and
 * 2 for a delete by id. BindVocabulary rebuilds the grid from api.GetVocabulary after each add or
 * import, and the radio buttons choose which level it loads. selectedIdentifier carries an Edit
 * click into the next Save, and OrganizationID is looked up the first time the organization level
 * is chosen while it is still empty.
 */
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class VocabularyList : Form
    {
        /// <summary>
        /// Used to log failures of the organization lookup, the import and the export.
        /// </summary>
        private readonly ILogger logger = Program.Logger;
        /// <summary>
        /// One client shared by every load and update on this form.
        /// </summary>
        nVoqApiCall api = new nVoqApiCall();
        /// <summary>
        /// Id of the row last chosen with Edit; while it is empty, Save adds a new entry.
        /// ResetFields empties it again.
        /// </summary>
        private string selectedIdentifier = string.Empty;
        /// <summary>
        /// Stays empty until GetOrganizationId succeeds. It is passed to every update, but to
        /// GetVocabulary only while the organization level is checked.
        /// </summary>
        private string OrganizationID = string.Empty;

        /// <summary>
        /// The designer leaves Account checked, so the first bind loads the account list. Only the
        /// unauthorized exception is caught here; any other failure from the first bind escapes the
        /// constructor.
        /// </summary>
        public VocabularyList()
        {
            InitializeComponent();
            try
            {
                BindVocabulary();
            }
            catch (NvoqUnauthorizedException)
            {
                this.ShowMessageBox("nVoq user is not authorized to access vocabulary.", "Unauthorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.Close();

            }
        }

        /// <summary>
        /// Clears and re-declares the columns on every call, so rebinding after a save, import or
        /// level change does not stack up extra Edit and Delete columns. The declared order is
        /// written, sounds like, edit, delete, then the hidden id.
        /// </summary>
        private void BindVocabulary()
        {
            dgvVocabulary.AllowUserToAddRows = false;
            dgvVocabulary.Columns.Clear();
            DataGridViewColumn writtenCol = new DataGridViewTextBoxColumn
            {
                Name = "written",
                HeaderText = "Written",
                DataPropertyName = "written",
                Width = 150,
                MinimumWidth = 150,
                FillWeight = 150
            };
            dgvVocabulary.Columns.Insert(0, writtenCol);
            DataGridViewColumn soundsLikeCol = new DataGridViewTextBoxColumn
            {
                Name = "soundsLike",
                HeaderText = "Sounds Like",
                DataPropertyName = "soundsLike",
                Width = 150,
                MinimumWidth = 150,
                FillWeight = 150
            };
            dgvVocabulary.Columns.Insert(1, soundsLikeCol);

            var editBtn = new DataGridViewLinkColumn
            {
                Name = "edit",
                HeaderText = "",
                Width = 50,
                MinimumWidth = 50,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                FillWeight = 50
            };
            dgvVocabulary.Columns.Insert(2, editBtn);
            // Set once the column is in the grid: Mono's link column needs its grid for these.
            editBtn.Text = "Edit";
            editBtn.UseColumnTextForLinkValue = true;

            var deleteBtn = new DataGridViewLinkColumn
            {
                Name = "delete",
                HeaderText = "",
                Width = 50,
                MinimumWidth = 50,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                FillWeight = 50
            };
            dgvVocabulary.Columns.Insert(3, deleteBtn);
            // Set once the column is in the grid: Mono's link column needs its grid for these.
            deleteBtn.Text = "Delete";
            deleteBtn.UseColumnTextForLinkValue = true;
            // Declared rather than generated, so the grid keeps it (hidden) when it binds again
            // on being shown.
            dgvVocabulary.Columns.Add(new DataGridViewTextBoxColumn { Name = "id", DataPropertyName = "id" });

            // If the organization level is checked but OrganizationID is still empty, this sends
            // an empty string, the same value the account level sends. A BindingList is used
            // because import and export cast DataSource back to it.
            dgvVocabulary.DataSource = new BindingList<Vocabulary>(api.GetVocabulary(rdbAccount.Checked ? string.Empty : OrganizationID));
            // The id stays in the grid only so the Edit and Delete handlers can read it from the
            // row.
            dgvVocabulary.Columns["id"].Visible = false;
            dgvVocabulary.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvVocabulary.ReadOnly = true;
            // Matching the selection colours to the normal ones keeps a clicked row from looking
            // highlighted.
            dgvVocabulary.DefaultCellStyle.SelectionBackColor = dgvVocabulary.DefaultCellStyle.BackColor;
            dgvVocabulary.DefaultCellStyle.SelectionForeColor = dgvVocabulary.DefaultCellStyle.ForeColor;
        }

        /// <summary>
        /// At group level the organization is the parent's id; at any other level it is
        /// user_roles.dictation. On failure OrganizationID stays empty, so the next organization
        /// click tries again.
        /// </summary>
        private void GetOrganizationId()
        {
            try
            {
                var response = api.GetOrganizationIdByAccount();
                OrganizationID = response.level == "group" ? response.parent.id : response.user_roles.dictation;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to get organization ID");
                this.ShowMessageBox($"Organization ID not found {ex.Message}");
                // Without the id the account's list is what binds, so the account level is
                // selected again.
                rdbAccount.Checked = true;
            }
        }


        /// <summary>
        /// Only the written text is required; an empty sounds-like value is sent as is. Errors
        /// other than the unauthorized one are not caught here.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (txtWritten.Text == string.Empty)
            {
                this.ShowMessageBox($"Please enter written text");
                return;
            }
            try
            {
                AddVocabulary();
            }
            catch (NvoqUnauthorizedException)
            {
                this.ShowMessageBox("nVoq user is not authorized to add vocabulary.", "Unauthorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ResetFields();
        }

        /// <summary>
        /// When the lookup fails, GetOrganizationId has already checked Account again, so this bind
        /// loads the account list.
        /// </summary>
        private void rdbOrganization_Click(object sender, EventArgs e)
        {
            if (OrganizationID == string.Empty)
            {
                GetOrganizationId();
            }
            BindVocabulary();
            ResetFields();
        }
        /// <summary>
        /// Switching level drops any half-finished edit, because the selected id belongs to the
        /// other level's list.
        /// </summary>
        private void rdbAccount_Click(object sender, EventArgs e)
        {
            BindVocabulary();
            ResetFields();
        }

        /// <summary>
        /// Builds a one-entry list: with the selected id and scope 1 when a row is being edited,
        /// otherwise without an id and with scope 0. The status is compared case-insensitively, so
        /// "OK" and "ok" both count as success. On failure the fields are kept so the user can
        /// retry.
        /// </summary>
        private void AddVocabulary()
        {
            List<Vocabulary> vocabulary = new List<Vocabulary>();
            int scope = 0;
            if (selectedIdentifier != string.Empty)
            {
                scope = 1;
                vocabulary.Add(new Vocabulary
                {
                    written = txtWritten.Text,
                    soundsLike = txtSoundsLike.Text,
                    id = selectedIdentifier
                });
            }
            else
            {
                vocabulary.Add(new Vocabulary
                {
                    written = txtWritten.Text,
                    soundsLike = txtSoundsLike.Text
                });
            }

            var response = api.UpdateVocabulary(vocabulary, rdbAccount.Checked, scope, OrganizationID);
            if (response.StatusCode.ToLower() == "ok")
            {
                BindVocabulary();
                ResetFields();
                this.ShowMessageBox($"Vocabulary updated");
            }
            else
            {
                this.ShowMessageBox(response.content);
            }
        }

        /// <summary>
        /// Puts the form back into add mode: empty boxes, no selected id and the button reading
        /// Save again.
        /// </summary>
        private void ResetFields()
        {
            txtSoundsLike.Text = string.Empty;
            txtWritten.Text = string.Empty;
            selectedIdentifier = string.Empty;
            btnSave.Text = "Save";
        }

        /// <summary>
        /// The extension test is exact and case-sensitive, so a file ending in ".CSV" is rejected.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            using OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = openFileDialog.FileName;
                if (Path.GetExtension(file) == ".csv")
                {
                    string[] lines = File.ReadAllLines(file);
                    // An empty file gives an empty header, which then fails the check below.
                    string[] header = lines.Count() > 0 ? lines[0].Split(',') : new string[] { };
                    // Needs a data line after the header. The first header cell must be "written"
                    // once trimmed and lower-cased; the second has all whitespace removed, so "
                    // Sounds Like " becomes "soundslike" and passes.
                    if (lines.Count() > 1 && header.Count() >= 2 && header[0].ToLower().Trim() == "written" && Regex.Replace(header[1].ToLower().Trim(), @"\s+", "") == "soundslike")
                    {
                        ImportData(lines);
                    }
                    else
                    {
                        this.ShowMessageBox("Invalid data. File should have Written, Sounds Like data's for import");
                    }
                }
                else
                {
                    this.ShowMessageBox("File should be csv format");
                }
            }

        }

        /// <summary>
        /// Skips the header, splits each line on every comma and strips double quotes, so
        /// "\"ECG\",e c g" gives written ECG and sounds like e c g. A line with fewer than two
        /// fields throws inside this try and ends as "Failed to import". Pairs already in the grid
        /// with exactly the same written and sounds-like text are dropped; repeats inside the file
        /// are not.
        /// </summary>
        public void ImportData(string[] csvlines)
        {
            try
            {
                var existing = (BindingList<Vocabulary>)dgvVocabulary.DataSource;
                var vocabulary = csvlines.Skip(1).Select(csvline => new { csvline, separated = csvline.Split(',') })
                   .Select(a => new Vocabulary
                   {
                       written = a.separated[0].Replace("\"", ""),
                       soundsLike = a.separated[1].Replace("\"", "")
                   })
                    .Where(a => !existing.Any(x => x.written == a.written && x.soundsLike == a.soundsLike))
                       .ToList();
                // All imported rows go as new entries (scope 0), and the grid is rebound whether
                // or not the call succeeded.
                var response = api.UpdateVocabulary(vocabulary, rdbAccount.Checked, 0, OrganizationID);
                if (response.StatusCode.ToLower() == "ok")
                {
                    this.ShowMessageBox($"Vocabulary imported");
                }
                else
                {
                    this.ShowMessageBox(response.content);
                }
                BindVocabulary();
                ResetFields();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to update vocabulary");
                this.ShowMessageBox($"Failed to import");
            }
        }

        /// <summary>
        /// Reads the rows from the bound BindingList, so a row removed by Delete is no longer
        /// exported.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            var csvItems = (BindingList<Vocabulary>)dgvVocabulary.DataSource;

            if (csvItems.Count > 0)
            {

                using var fileDialog = new SaveFileDialog();

                fileDialog.Filter = "CSV (*.csv)|*.csv";
                fileDialog.FileName = "VocabularyOutput.csv";
                var error = false;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The old file is deleted first; if that throws an IOException, error is set
                    // and nothing is written.
                    if (File.Exists(fileDialog.FileName))
                    {
                        try
                        {
                            File.Delete(fileDialog.FileName);
                        }
                        catch (IOException ex)
                        {
                            error = true;
                            this.ShowMessageBox($"It wasn't possible to write the data to the disk." + ex.Message);
                        }
                    }
                    if (!error)
                    {
                        try
                        {
                            List<String> lines = new List<string>();
                            // The header lists every property of Vocabulary, in the order
                            // TypeDescriptor returns them, which includes id.
                            IEnumerable<PropertyDescriptor> props = TypeDescriptor.GetProperties(typeof(Vocabulary)).OfType<PropertyDescriptor>();
                            var header = string.Join(",", props.ToList().Select(x => x.Name));
                            lines.Add(header);
                            // For each row, each header name is looked up again as a property and
                            // its value written unquoted, in the header's order.
                            var values = csvItems.Select((row) => string.Join(",", header.Split(',').Select(a => row.GetType().GetProperty(a).GetValue(row, null))));
                            lines.AddRange(values);

                            File.WriteAllLines(fileDialog.FileName, lines.ToArray());
                            this.ShowMessageBox("Data Exported Successfully !!!", "Info", MessageBoxButtons.OK, MessageBoxIcon.None);
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, "Unable to export data");
                            this.ShowMessageBox($"Failed to export {ex.Message}");
                        }
                    }
                }
            }
            else
            {
                this.ShowMessageBox($"No Record To Export !!!", "Info", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        /// <summary>
        /// Only clicks on link columns are acted on; cells of the other columns do nothing.
        /// </summary>
        private void dgvVocabulary_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var senderGrid = (DataGridView)sender;
            if (senderGrid.Columns[e.ColumnIndex] is DataGridViewLinkColumn)
            {
                var selectedRow = dgvVocabulary.Rows[e.RowIndex];
                //edit (by name: where the bound columns land beside the link columns differs between runtimes)
                if (dgvVocabulary.Columns[e.ColumnIndex].Name == "edit")
                {
                    // Fills the boxes from the row and keeps its id, so the next Save sends scope
                    // 1 and the button reads Update.
                    txtWritten.Text = selectedRow.Cells["written"].Value.ToString();
                    txtSoundsLike.Text = selectedRow.Cells["soundsLike"].Value.ToString();
                    selectedIdentifier = selectedRow.Cells["id"].Value.ToString();
                    btnSave.Text = "Update";
                }
                //delete
                else if (dgvVocabulary.Columns[e.ColumnIndex].Name == "delete")
                {
                    // Nothing is sent unless the user answers Yes.
                    if (this.ShowMessageBox(string.Format("Do you want to delete: {0}?", selectedRow.Cells["written"].Value), "Confirmation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        var rowId = selectedRow.Cells["id"].Value.ToString();
                        var response = DeleteVocabulary(rowId);
                        if (response.StatusCode.ToLower() == "ok")
                        {
                            // On success only this grid row is removed; the list is not reloaded
                            // from the API.
                            dgvVocabulary.Rows.Remove(dgvVocabulary.Rows[e.RowIndex]);
                            dgvVocabulary.Refresh();
                        }
                        else
                        {
                            this.ShowMessageBox(response.content);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Rows below zero are the header row, which keeps its empty header text.
        /// </summary>
        private void dgvVocabulary_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The link cells that Mono makes for bound rows lose UseColumnTextForLinkValue, so
            // the columns' words are given here.
            if (e.RowIndex >= 0 && dgvVocabulary.Columns[e.ColumnIndex] is DataGridViewLinkColumn link)
            {
                e.Value = link.Text;
            }
        }
        /// <summary>
        /// Only the id is filled in; the request goes with scope 2 at the currently checked level.
        /// </summary>
        private PostResponse DeleteVocabulary(string rowId)
        {
            var list = new List<Vocabulary>() { new Vocabulary { id = rowId } };
            return api.UpdateVocabulary(list, rdbAccount.Checked, 2, OrganizationID);
        }
    }
}
