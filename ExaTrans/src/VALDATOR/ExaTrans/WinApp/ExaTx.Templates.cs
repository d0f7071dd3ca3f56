/*
 * Handles part of the transcription form's work: it refreshes the shared TranscriptionObj from the
 * API, autosaves on a timer, and inserts report templates into the textControl1 editor. Facility
 * and template selections flow into LoadTransInfo and LoadNormalTemplate. The template path
 * fetches the template text, mail-merges it against dTable when it is RTF, and then moves the
 * caret to the next bracketed field. Handlers share TranscriptionObj, dTable, facilityID,
 * CurrentTemplateID and api. The study and transcription ids set by ResetTransObj or
 * UpdateTransObj decide whether autosave runs and which study the report-format request targets.
 */
using Microsoft.Web.WebView2.Core;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using TXTextControl;
using TXTextControl.DocumentServer;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Controls;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.WinForms;
using MetroFramework;
using Newtonsoft.Json;
using Nuance.SpeechAnywhere;
using RestSharp;
using WebSocketSharp;
using System.Net.Http;
using static System.Net.Mime.MediaTypeNames;
using Application = System.Windows.Forms.Application;
using Image = System.Drawing.Image;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {
        #region private methods

        /// <summary>
        /// Reads the transcription record for one study and copies its id and study status into
        /// TranscriptionObj. The call is skipped unless both patient_id and study_id are positive.
        /// </summary>
        private void UpdateTransObj(long patient_id, long study_id, long order_id, string url, string host_name, string screen_name, string transcription_type)
        {
            logger.LogDebug("UpdateTransObj({PatientId}, {StudyId}, {OrderId}, {Url}, {HostName}, {ScreenName}, {TranscriptionType})", patient_id, study_id, order_id, url, host_name, screen_name, transcription_type);
            try
            {
                if ((patient_id > 0) && (study_id > 0))
                {
                    var content = string.Empty;
                    var id = string.Empty;
                    var status = string.Empty;
                    var studyAddendum = string.Empty;
                    var provider_id = string.Empty;


                    var dict = api.GetTranscriptionData(patient_id, study_id, order_id, url, host_name, screen_name, transcription_type);
                    dict.TryGetValue("content", out content);
                    dict.TryGetValue("id", out id);
                    dict.TryGetValue("study_status", out status);
                    dict.TryGetValue("addendum_no", out studyAddendum);
                    dict.TryGetValue("provider_id", out provider_id);

                    // A missing or null "id" value converts to 0, so
                    // TranscriptionObj.transcription_id is reset to 0. A non-numeric id throws
                    // into the catch below, which leaves the previous id untouched.
                    if (Convert.ToInt64(id) > 0)
                    {


                        TranscriptionObj.transcription_id = Convert.ToInt64(id);
                        TranscriptionObj.study_status = status;
                    }
                    else
                    {
                        TranscriptionObj.transcription_id = 0;
                    }
                }

            }
            catch (Exception e)
            {

                logger.LogError(e, "Unable to UpdateTransObj");
            }
        }
        /// <summary>
        /// Does the same as UpdateTransObj but awaits the API call. It returns right after storing
        /// a positive id and otherwise falls through to set the id to 0.
        /// </summary>
        private async Task UpdateTransObjAsync(long patient_id, long study_id, long order_id, string url, string host_name, string screen_name, string transcription_type)
        {
            logger.LogDebug("UpdateTransObjAsync({PatientId}, {StudyId}, {OrderId}, {Url}, {HostName}, {ScreenName}, {TranscriptionType})", patient_id, study_id, order_id, url, host_name, screen_name, transcription_type);
            try
            {
                if ((patient_id > 0) && (study_id > 0))
                {
                    var dict = await api.GetTranscriptionDataAsync(patient_id, study_id, order_id, url, host_name, screen_name, transcription_type);
                    dict.TryGetValue("id", out var id);
                    dict.TryGetValue("study_status", out var status);
                    dict.TryGetValue("content", out var content);
                    dict.TryGetValue("addendum_no", out var studyAddendum);
                    dict.TryGetValue("provider_id", out var provider_id);

                    if (Convert.ToInt64(id) > 0)
                    {


                        TranscriptionObj.transcription_id = Convert.ToInt64(id);
                        TranscriptionObj.study_status = status;
                        return;
                    }
                    TranscriptionObj.transcription_id = 0;

                }

            }
            catch (Exception e)
            {

                logger.LogError(e, "Unable to UpdateTransObjAsync");
            }
        }
        /// <summary>
        /// Autosaves only when every condition holds. A study must be loaded, the text must have
        /// changed since the last save, and the report must be neither preliminary nor an addendum.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (doAutoSave && !bPrelimStatus && TranscriptionObj != null && TranscriptionObj.study_id > 0 && bTxChanged && !isAddendum)
            {
                logger.LogInformation("Timer AutoSave....");
                if (ProcessSave("autosave"))
                {
                    // The change flag and status label are updated only when ProcessSave reports
                    // success, so a failed autosave is tried again on the next tick.
                    bTxChanged = false;
                    lblStatus.Text = "Auto Saved @ " + DateTime.Now.ToLongTimeString();
                }
            }
        }

        private void cmbFacility_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("cmbFacility_SelectedIndexChanged()");

            // Reacts only when the selected facility differs from the stored facilityID.
            // Reselecting the current facility does not reload anything.
            if (cmbFacility.SelectedItem != null && facilityID != ((TemplateListItem)cmbFacility.SelectedItem).Id)
            {
                try
                {
                    facilityID = ((TemplateListItem)cmbFacility.SelectedItem).Id;
                    var formatData = string.Empty;

                    var cacheKey = "reportformat";
                    // The cache entry is keyed per study, company and facility. For example, study
                    // 42, company "ABC" and facility "7" give "42.ABC.7" under the "reportformat"
                    // key.
                    var code = TranscriptionObj.study_id.ToString() + "." + company_code + "." + facilityID;
                    var cacheManager = CacheManager.getInstance();

                    try
                    {
                        CacheManager.CacheItem reportformatData = cacheManager.getCacheItem(cacheKey, code, null);
                        if (reportformatData != null)
                            formatData = reportformatData.Value;
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Unable to cmbFacility_SelectedIndexChanged");
                    }
                    // An empty value means a cache miss, or a cache read that threw above, so the
                    // format is fetched from the server.
                    if (formatData.Length == 0)
                    {
                        // Added token here
                        formatData = RemoteCall.Send(url.Replace("cmd/" + company_code, $"reportformat/{TranscriptionObj.study_id}") + "&facility_id=" + facilityID, "", "GET", TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie);

                        try
                        {
                            var data = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(formatData);
                            // The response is cached for one day only when "err" is present and
                            // null and "response" is enumerable. Other replies are still passed to
                            // LoadTransInfo but are fetched again next time.
                            if (data.TryGetValue("err", out var err) && err == null)
                            {
                                if (data.TryGetValue("response", out var result) && result is System.Collections.IEnumerable)
                                {
                                    var cacheItem = new CacheManager.CacheItem(formatData);
                                    var cachePolicy = new CacheManager.CachePolicy(TimeSpan.FromDays(1), false);
                                    cacheManager.saveCacheItem(cacheKey, code, cacheItem, cachePolicy);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, "Unable to cmbFacility_SelectedIndexChanged");
                        }
                    }

                    LoadTransInfo(null, true, formatData);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Unable to cmbFacility_SelectedIndexChanged");
                }
            }
        }

        private void cmbTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("cmbTemplate_SelectedIndexChanged()");
            try
            {
                // fixing crash
                if (cmbTemplate.Items != null && cmbTemplate.Items.Count > 0 && cmbTemplate.SelectedItem != null && Convert.ToInt64(((TemplateListItem)cmbTemplate.SelectedItem).Id) > -1)
                {
                    // An item whose Id converts to a negative number, such as -1, is treated as a
                    // placeholder and loads nothing. A non-numeric Id throws and is logged by the
                    // catch.
                    LoadNormalTemplate((TemplateListItem)cmbTemplate.SelectedItem);
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to cmbTemplate_SelectedIndexChanged");
            }
        }

        /// <summary>
        /// Inserts the selected template at the caret. RTF templates are mail-merged with dTable
        /// first, while HTML and plain text go in as they are. If bracketed fields remain, the
        /// caret returns to the insert point and ToggleNextField jumps to the first one.
        /// </summary>
        private void LoadNormalTemplate(TemplateListItem selectedItem)
        {
            logger.LogDebug("LoadNormalTemplate({SelectedItem})", selectedItem.Name);
            try
            {
                CurrentTemplateID = selectedItem.Id;
                var templateId = long.Parse(CurrentTemplateID);
                var repText = api.GetReportTemplate(
                    TranscriptionObj.host_name,
                    TranscriptionObj.company_id,
                    templateId,
                    selectedItem.LastUpdatedDate);
                // The caret position is taken before anything is inserted, so the search for the
                // next field can start from where the template began.
                var position = textControl1.Selection.Start;
                bool hasMergeFields = false;
                if (repText.StartsWith(@"{\rtf1\"))
                {
                    var appendNewLine = false;
                    // With an empty report, or the caret at the document start, a placeholder
                    // space is typed. After the insert, the document's first character is removed
                    // and the caret moves to the end of the document.
                    if (string.IsNullOrEmpty(textControl1.Text) ||
                        textControl1.Selection.Start == 0)
                    {
                        textControl1.Selection.Text = " ";
                        appendNewLine = true;
                    }
                    try
                    {
                        var listStartIndex = -1;
                        if (!Options.DisableTemplateRestartNumbering)
                        {
                            using (var server = new ServerTextControl())
                            {
                                server.Create();
                                server.Load(repText, StringStreamType.RichTextFormat);
                                // The template is loaded into a separate ServerTextControl to
                                // locate its numbered list. Adding the caret position turns that
                                // template offset into an editor offset: a list at 10 with the
                                // caret at 25 gives 35.
                                listStartIndex = server.IndexOfSelection(x => x.ListFormat.Type == ListType.Numbered);
                                if (listStartIndex >= 0)
                                {
                                    listStartIndex += textControl1.Selection.Start;
                                }
                            }
                        }
                        logger.LogDebug("MailMerge: LoadTemplateFromMemory");
                        mailMerge1.LoadTemplateFromMemory(repText, TXTextControl.DocumentServer.FileFormat.RichTextFormat);
                        logger.LogDebug("MailMerge: DateFormat");
                        dateFormat(dTable);
                        logger.LogDebug("MailMerge: Merge");
                        mailMerge1.Merge(dTable);
                        logger.LogDebug("MailMerge: SaveDocumentToMemory");
                        mailMerge1.SaveDocumentToMemory(out var stringOutputRtf, StringStreamType.RichTextFormat,
                            new TXTextControl.SaveSettings()
                            {
                                DocumentAccessPermissions = DocumentAccessPermissions.AllowAll
                            });
                        mailMerge1.SaveDocumentToMemory(out var stringOutputPlain, StringStreamType.PlainText,
                            new TXTextControl.SaveSettings());
                        // Leftover square brackets in the merged plain text are taken as unfilled
                        // fields. Both "[" and "]" must appear somewhere in the text.
                        hasMergeFields = stringOutputPlain.Contains("[") && stringOutputPlain.Contains("]");
                        logger.LogDebug("MailMerge: Wait for created");
                        // Pumps window messages until the editor's handle exists, because the
                        // Lines and Selection reads below need a created control.
                        while (!textControl1.Created)
                        {
                            Application.DoEvents();
                        }
                        var line = textControl1.Lines.GetItem(textControl1.Selection.Start);
                        // Computes how much of the current line lies before the caret. With the
                        // line starting at 100 and the caret at 104, idx is 5 and prefix is the
                        // first five characters of the line.
                        var idx = Math.Max(0, textControl1.Selection.Start - line.Start + 1);
                        var prefix = line.Text.Substring(0, idx);
                        // Formatted RTF is kept when plain-text insertion is disabled, or when the
                        // caret sits in a bulleted item with only whitespace before it. Otherwise
                        // the trimmed plain text is inserted and picks up the formatting at the
                        // caret.
                        if (Options.DisablePlaintextTemplate ||
                            (textControl1.Selection.ListFormat.Type == ListType.Bulleted &&
                                string.IsNullOrWhiteSpace(prefix)))
                        {
                            logger.LogDebug("TextControl: Load RTF");
                            textControl1.Selection.Load(stringOutputRtf, TXTextControl.StringStreamType.RichTextFormat);
                        }
                        else
                        {
                            logger.LogDebug("TextControl: Load Plaintext");
                            textControl1.Selection.Load(stringOutputPlain.Trim(), TXTextControl.StringStreamType.PlainText);
                        }
                        if (appendNewLine)
                        {
                            textControl1.Selection.Start = 0;
                            textControl1.Selection.Length = 1;
                            textControl1.Selection.Text = string.Empty;
                            textControl1.SelectAll();
                            // The current UI culture is applied to the whole document before the
                            // caret moves to its end.
                            textControl1.Selection.Culture = CultureInfo.CurrentCulture;
                            textControl1.Selection.Start = textControl1.Selection.Text.Length;
                        }
                        if (listStartIndex >= 0)
                        {
                            // Marks the first inserted numbered-list position to restart
                            // numbering, so the template's list does not continue the numbering of
                            // a list already in the report.
                            textControl1.ModifySelection(listStartIndex, 1, (selection) => { selection.ListFormat.RestartNumbering = true; });
                        }
                    }
                    catch (Exception e)
                    {
                        logger.LogError(e, "Unable to LoadNormalTemplate");
                    }
                }
                else if (repText.StartsWith("<") && repText.EndsWith(">"))
                {
                    logger.LogDebug("TextControl: Load HTML");
                    textControl1.Selection.Load(repText, StringStreamType.HTMLFormat);
                    hasMergeFields = repText.Contains("[") && repText.Contains("]");
                }
                else
                {
                    logger.LogDebug("TextControl: Load plain text");
                    textControl1.Selection.Load(repText, StringStreamType.PlainText);
                    hasMergeFields = repText.Contains("[") && repText.Contains("]");
                }
                textControl1.Focus();
                logger.LogDebug("Moving to next field");
                if (hasMergeFields)
                {
                    textControl1.Selection.Start = position;
                    textControl1.Selection.Length = 0;
                    ToggleNextField();
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to LoadNormalTemplate");
            }
        }

        private void lblVersion_Click(object sender, EventArgs e)
        {
            if (needsUpdate)
            {
                if (this.ShowMessageBox("There is a new version on the server. Would you like to download?",
                        "Question", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
                var url = sProtocol + @"//" + sServer + @":" + sPort + @"/ExaTransSetup.msi";
                // safe Uri requirement
                if (Uri.IsWellFormedUriString(url, UriKind.Absolute) &&
                    Uri.TryCreate(url, UriKind.Absolute, out var uriResult) &&
                    (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps))
                {
                    // Only absolute http or https addresses reach Process.Start, which hands the
                    // URL to the system's default handler.
                    System.Diagnostics.Process.Start(url);
                }
            }
        }

        /// <summary>
        /// A double-click also raises Click first. This handler posts diagnostic information and
        /// then ends the process with exit code 0, without going through the form's normal close.
        /// </summary>
        private void lblVersion_DoubleClick(object sender, EventArgs e)
        {
            logger.LogInformation("hidden kill switch");
            GatherInfoForPost(false, "beforehiddenkillclick");
            Environment.Exit(0);
        }

        /// <summary>
        /// Copies a study's identifiers into TranscriptionObj and takes the transcription fields
        /// from the last entry in its transcription list. For example, with three entries the
        /// values come from index 2.
        /// </summary>
        private void ResetTransObj(Study st)
        {
            logger.LogDebug("ResetTransObj({Study})", st?.study_id);
            {
                try
                {
                    if (st != null)
                    {
                        TranscriptionObj.study_id = st.study_id;
                        TranscriptionObj.patient_id = st.patient_id;
                        TranscriptionObj.order_id = st.order_id;
                        TranscriptionObj.company_id = st.company_id;
                        TranscriptionObj.study_status = st.study_status;
                        TranscriptionObj.facility_id = st.facility_id;
                        TranscriptionObj.referring_phy_id = st.referring_physician_id;

                        TranscriptionObj.user_id = user_id;
                        if (st.transcription.Count > 0)
                        {
                            logger.LogDebug("st.transcription.Count > 0");
                            var transcriptionData = st.transcription[st.transcription.Count - 1];
                            TranscriptionObj.addendum_no = transcriptionData.addendum_no;
                            TranscriptionObj.text_type = transcriptionData.text_type;
                            TranscriptionObj.transcription_type = transcriptionData.transcription_type;
                            try
                            {
                                TranscriptionObj.transcription_id = transcriptionData.transcription_id;
                                // A stored transcription whose id is 0, or whose id read throws,
                                // shows the version-support message and ends the application.
                                if (TranscriptionObj.transcription_id == 0)
                                {
                                    this.ShowMessageBox(transVersionSupportMsg);
                                    Environment.Exit(0);
                                }
                            }
                            catch (Exception)
                            {
                                this.ShowMessageBox(transVersionSupportMsg);
                                Environment.Exit(0);
                            }
                        }

                        else
                        {
                            // A study with no transcriptions gets defaults: no id, addendum 0,
                            // text type "RT" and transcription type "F".
                            TranscriptionObj.transcription_id = 0;
                            TranscriptionObj.addendum_no = 0;
                            TranscriptionObj.text_type = "RT";
                            TranscriptionObj.transcription_type = "F";
                        }
                    }
                    else
                        TranscriptionObj.study_id = TranscriptionObj.transcription_id = 0;
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Unable to ResetTransObj");
                }
            }
        }


        private void BindTMTemplates(System.Windows.Forms.ComboBox cmbTemp, CheckedListBox chkList)
        {
            // DataSource is cleared before Items.Clear because a bound ComboBox does not allow its
            // Items collection to be changed.
            cmbTemp.DataSource = null;
            cmbTemp.Items.Clear();
            var dataSource = api.GetAllReportTemplates(
                TranscriptionObj.host_name, TranscriptionObj.company_id,
                TranscriptionObj.user_id);
            cmbTemp.DataSource = dataSource;
            // FindIndex returns -1 when CurrentTemplateID is not in the list, which leaves the
            // combo with no selection.
            cmbTemp.SelectedIndex = dataSource.FindIndex(a => a.Id == CurrentTemplateID);
        }
        /// <summary>
        /// With a template selected, each modality box is checked only if its Id matches one of the
        /// template's modalities. A null modality list leaves every box unchecked.
        /// </summary>
        private void SetModalities(System.Windows.Forms.ComboBox cmbTemp, CheckedListBox chkList)
        {
            if (cmbTemp?.SelectedItem != null)
            {
                var modalities = ((TemplateListItem)cmbTemp.SelectedItem).Modalities;
                for (int k = 0; k < chkList.Items.Count; k++)
                {
                    chkList.SetItemChecked(k, false);
                    for (int m = 0; m < modalities?.Count; m++)
                    {
                        if (((TemplateListItem)chkList.Items[k]).Id == modalities[m].ToString())
                            chkList.SetItemChecked(k, true);
                    }
                }
            }
            else
            {
                // With no template selected, a box is checked from the study's own Modality in the
                // first dTable row, but only when nothing is checked yet. An existing choice is
                // kept.
                if (chkList.CheckedItems.Count == 0)
                {
                    for (int k = 0; k < chkList.Items.Count; k++)
                    {
                        chkList.SetItemChecked(k, false);
                        if (((TemplateListItem)chkList.Items[k]).Name == dTable.Rows[0]["Modality"].ToString())
                            chkList.SetItemChecked(k, true);
                    }
                }

            }
        }

        private async void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("tabControl1_SelectedIndexChanged()");
            var blankPage = "about:blank";


            // The prior-report and document viewers are blanked before their async loads, so old
            // content does not show while new content is fetched.
            if (tabControl1.SelectedTab.Name == "tabPriorReports")
            {
                wbPriors.CoreWebView2.Navigate(blankPage);
                await LoadPriorReports();
            }
            else if (tabControl1.SelectedTab.Name == "tabDocuments")
            {
                wbDocs.CoreWebView2.Navigate(blankPage);

                await LoadDocsTab();
            }
            else if (tabControl1.SelectedTab.Name == "tabMonitorSettings")
            {
                LoadMonitorSettingsTab(null);
            }
            // Any tab change hides the nVoq tooltip when that mode is active.
            if (isNVoq)
            {
                m_ttip.Hide();
            }
        }

        private void cbAllTemplate_CheckedChanged(object sender, EventArgs e)
        {
            logger.LogDebug("cbAllTemplate_CheckedChanged()");

            cmbTemplate.DataSource = null;
            if (cbAllTemplate.Checked)
            {
                // The extra true argument asks for the wider template list. The macro regex is
                // rebuilt after that list is bound.
                var dataSource = api.GetAllReportTemplates(
                    TranscriptionObj.host_name, TranscriptionObj.company_id,
                    TranscriptionObj.user_id, true);

                cmbTemplate.DataSource = dataSource;
                SetMacroCommands();
            }
            else
            {
                LoadTemplates(cmbTemplate);
            }
        }

        private void SetMacroCommands()
        {
            // Builds one case-insensitive alternation of all macro keywords, bounded by word
            // breaks. Alternatives are tried in list order, so with "chest" listed before "chest
            // pain", the text "chest pain" matches only "chest".
            var macros = api.macroList.Select(x => x.MacroKeyword).ToArray();
            // Keywords come normalised to letters, digits and spaces, so none carries regex syntax.
            // With no macros the group is empty, and the pattern matches an empty string at any
            // word boundary.
            macroCommandsRegex = new Regex(@"\b(" + string.Join("|", macros) + @")\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }
        #endregion private methods
    }
}
