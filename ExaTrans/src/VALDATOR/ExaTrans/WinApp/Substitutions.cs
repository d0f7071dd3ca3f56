/*
 * Shows the substitutions of either the nVoq account or its organization in a grid, chosen by the
 * two level radio buttons, and changes them through one nVoqApiCall. BindSubstitutions fetches the
 * list for the current level into a BindingList. An Edit link copies a row into the text boxes and
 * stores its id, so the next Save sends an update instead of an add. A Delete link sends flag 2
 * and removes the row from the bound list without refetching. ResetFields clears that stored id
 * after every save, delete or level switch, and the organization id is fetched on the first
 * organization click and then kept.
 */
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    /// <summary>
    /// Lists, adds, updates and deletes the nVoq substitutions (what is written instead of a
    /// recognised phrase) of the nVoq account or of its organization.
    /// </summary>
    public partial class Substitutions : Form
    {
        private readonly ILogger logger = Program.Logger;
        /// <summary>
        /// One client serves every fetch and save made by this form.
        /// </summary>
        nVoqApiCall api = new nVoqApiCall();
        /// <summary>
        /// Empty means the next Save adds an entry; an id stored by an Edit click makes it an
        /// update until ResetFields clears it.
        /// </summary>
        private string selectedIdentifier = string.Empty;
        /// <summary>
        /// Stays empty until the first organization click fetches it; it is passed to every save,
        /// at either level.
        /// </summary>
        private string OrganizationID = string.Empty;

        /// <summary>
        /// The list loads at account level first. An unauthorized user gets a message and the form
        /// closes (and is disposed), so the caller does not show it.
        /// </summary>
        public Substitutions()
        {
            InitializeComponent();
            try
            {
                BindSubstitutions();
            }
            catch (NvoqUnauthorizedException)
            {
                this.ShowMessageBox("nVoq user is not authorized to access substitutions.", "Unauthorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.Close();
            }
        }

        private void BindSubstitutions()
        {
            // Columns are declared here rather than generated, so the link columns keep their
            // places and the id stays hidden.
            dgvSubstitutions.AutoGenerateColumns = false;
            dgvSubstitutions.AllowUserToAddRows = false;
            // Clearing first keeps each rebind, after a save or a level switch, from adding a
            // second set of columns.
            dgvSubstitutions.Columns.Clear();
            dgvSubstitutions.Columns.Add(new DataGridViewTextBoxColumn { Name = "original", HeaderText = "Original", DataPropertyName = "original", FillWeight = 150 });
            dgvSubstitutions.Columns.Add(new DataGridViewTextBoxColumn { Name = "replacement", HeaderText = "Replacement", DataPropertyName = "replacement", FillWeight = 150 });
            foreach (var link in new[] { "Edit", "Delete" })
            {
                // The link text is set once the column is in the grid, which Mono's column needs.
                var column = new DataGridViewLinkColumn { Name = link.ToLower(), HeaderText = "", FillWeight = 50 };
                dgvSubstitutions.Columns.Add(column);
                column.Text = link;
                column.UseColumnTextForLinkValue = true;
            }
            dgvSubstitutions.Columns.Add(new DataGridViewTextBoxColumn { Name = "id", DataPropertyName = "id", Visible = false });

            // Account level asks with an empty string and organization level with OrganizationID;
            // a null result binds an empty list, so the grid still gets its columns.
            dgvSubstitutions.DataSource = new BindingList<nVoqModel>(api.GetSubstitutions(rdbAccount.Checked ? string.Empty : OrganizationID) ?? new List<nVoqModel>());
            dgvSubstitutions.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Cell values cannot be edited in place; changes go through the text boxes, while the
            // link cells still raise CellContentClick.
            dgvSubstitutions.ReadOnly = true;
        }

        private void GetOrganizationId()
        {
            try
            {
                var response = api.GetOrganizationIdByAccount();
                // For an account whose level is "group", the parent's id is used; for any other
                // level, the dictation value of its user roles is used.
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

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only original is refused; an empty replacement is allowed.
            if (txtOriginal.Text.Trim() == string.Empty)
            {
                this.ShowMessageBox("Please enter the original text");
                return;
            }
            try
            {
                // An Edit click stores the row id, which makes this an update (flag 1); otherwise
                // the entry is added (flag 0).
                var item = new nVoqModel { original = txtOriginal.Text, replacement = txtReplacement.Text };
                int flag = 0;
                if (selectedIdentifier != string.Empty)
                {
                    item.id = selectedIdentifier;
                    flag = 1;
                }
                var response = api.SaveSubstitutions(new List<nVoqModel> { item }, rdbAccount.Checked, flag, OrganizationID);
                // The status is compared without regard to case; any status other than "ok" shows
                // the response content as returned.
                if (response.StatusCode.ToLower() == "ok")
                {
                    // The whole list is fetched again rather than patched, so an added or updated
                    // entry shows as the server now holds it.
                    BindSubstitutions();
                    ResetFields();
                    this.ShowMessageBox("Substitutions updated");
                }
                else
                {
                    this.ShowMessageBox(response.content);
                }
            }
            catch (NvoqUnauthorizedException)
            {
                this.ShowMessageBox("nVoq user is not authorized to change substitutions.", "Unauthorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            ResetFields();
        }

        private void rdbOrganization_Click(object sender, EventArgs e)
        {
            // The fetch happens only while the id is empty; after a failure it stays empty and the
            // account level is checked again, so the following Rebind loads the account list.
            if (OrganizationID == string.Empty)
            {
                GetOrganizationId();
            }
            Rebind();
        }

        private void rdbAccount_Click(object sender, EventArgs e)
        {
            Rebind();
        }

        private void Rebind()
        {
            try
            {
                BindSubstitutions();
            }
            catch (NvoqUnauthorizedException)
            {
                this.ShowMessageBox("nVoq user is not authorized to access substitutions.", "Unauthorized", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            // A level switch drops any stored id, so an Edit from the old list is not saved as an
            // update at the new level.
            ResetFields();
        }

        private void ResetFields()
        {
            txtOriginal.Text = string.Empty;
            txtReplacement.Text = string.Empty;
            selectedIdentifier = string.Empty;
            btnSave.Text = "Save";
        }

        private void dgvSubstitutions_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The link cells that Mono makes for bound rows lose UseColumnTextForLinkValue, so
            // the columns' words are given here.
            if (e.RowIndex >= 0 && dgvSubstitutions.Columns[e.ColumnIndex] is DataGridViewLinkColumn link)
            {
                e.Value = link.Text;
            }
        }

        private void dgvSubstitutions_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row (index -1) and on the text columns are ignored.
            if (e.RowIndex < 0 || !(dgvSubstitutions.Columns[e.ColumnIndex] is DataGridViewLinkColumn))
            {
                return;
            }
            var selected = (nVoqModel)dgvSubstitutions.Rows[e.RowIndex].DataBoundItem;
            // Any link column other than "edit" is handled as Delete, after a Yes/No confirmation.
            if (dgvSubstitutions.Columns[e.ColumnIndex].Name == "edit")
            {
                txtOriginal.Text = selected.original;
                txtReplacement.Text = selected.replacement;
                selectedIdentifier = selected.id;
                btnSave.Text = "Update";
            }
            else if (this.ShowMessageBox(string.Format("Do you want to delete: {0}?", selected.original), "Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                try
                {
                    // A delete sends only the row's id, with flag 2, at the level that is
                    // currently checked.
                    var response = api.SaveSubstitutions(new List<nVoqModel> { new nVoqModel { id = selected.id } }, rdbAccount.Checked, 2, OrganizationID);
                    if (response.StatusCode.ToLower() == "ok")
                    {
                        ((BindingList<nVoqModel>)dgvSubstitutions.DataSource).Remove(selected);
                        // Clears any edit in progress, which could hold the id of the row just
                        // deleted.
                        ResetFields();
                    }
                    else
                    {
                        this.ShowMessageBox(response.content);
                    }
                }
                catch (NvoqUnauthorizedException)
                {
                    this.ShowMessageBox("nVoq user is not authorized to delete substitutions.", "Unauthorized", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }
    }
}
