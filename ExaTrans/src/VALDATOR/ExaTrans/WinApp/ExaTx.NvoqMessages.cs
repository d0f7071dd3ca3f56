/*
 * Sends the JSON messages of an nVoq WebSocket dictation session, runs the template manager panel,
 * and handles study locking, user settings and editor toolbar actions for the ExaTx form. A
 * dictation begins with SendStartDictationMessage, which resets audioBytesSent and sends the text
 * before the cursor as context. BOUNDARYREQUEST and AUDIODONE follow, and every message goes
 * through SendJSONMessageToServer into SendTextMessageToServer. StopTimeout and StopEvent move
 * themselves onto the UI thread before stopping audio. Template saves, updates and deletes send
 * the editor's RTF and checked modalities to the api, then reload the templates and hide the panel
 * on success.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using AxDNSTools;
using AxLordeTro;
using DNSTools;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;



namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {
        /// <summary>
        /// Skips the stop when the token was cancelled. A null token counts as not cancelled,
        /// because the lifted comparison null == true is false.
        /// </summary>
        private void StopTimeout(CancellationToken? cancellationToken)
        {
            if (cancellationToken?.IsCancellationRequested == true)
                return;

            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once. When the queued call runs on
                // the UI thread, InvokeRequired is false and the token is checked again, so a
                // cancel that arrives in between still prevents StopAudio.
                this.BeginInvoke(new StopTimeoutDelegate(StopTimeout), cancellationToken);
                return;
            }

            logger.LogDebug("nVoq - Stop recording initiated after {Timeout} secs", VALDATOR.ExaTrans.WinApp.Common.Options.PauseRecordingTimeout);
            StopAudio();
        }

        private void SendAudioDoneToServer()
        {
            logger.LogDebug("SendAudioDoneToServer()");

            VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage msg = new()
            {
                Method = "AUDIODONE"
            };
            SendJSONMessageToServer(msg);
        }

        /// <summary>
        /// Asks the server for a boundary at the time, in seconds, of the audio sent so far: bytes
        /// sent divided by the wave format's average bytes per second. For example, with a format
        /// averaging 32000 bytes per second, 64000 bytes gives a boundary at 2.0.
        /// </summary>
        private void SendBoundaryRequestToServer()
        {
            logger.LogDebug("SendBoundaryRequestToServer()");

            // Returns without sending when no audio has gone out yet or there is no wave source,
            // so the division below never runs without a format.
            if (audioBytesSent == 0 || _waveSource == null)
                return;

            VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage msg = new()
            {
                Method = "BOUNDARYREQUEST",

                Params = new VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage.JobParams()
                {
                    RequestedBoundaryTime = audioBytesSent / (double)_waveSource.WaveFormat.AverageBytesPerSecond,
                    BuiltinSubstitutions = false
                }
            };

            SendJSONMessageToServer(msg);
        }

        /// <summary>
        /// Runs on the UI thread, using the record status label to marshal the call, because it
        /// reads picRecord and can hand a held voice command to GetTransText.
        /// </summary>
        private void StopEvent()
        {
            if (lblRecordStatus.InvokeRequired)
            {
                lblRecordStatus.BeginInvoke(new GetStopEvent(StopEvent));
                return;
            }

            logger.LogDebug("StopEvent()");

            // The record button's Tag holds its current action. Audio is stopped only in nVoq
            // mode, and only when that action is "Stop" or "Pause".
            string action = picRecord.Tag.ToString();
            if (isNVoq && (action == "Stop" || action == "Pause"))
                StopAudio();

            //if dragon grammar command, execute command
            if (!string.IsNullOrEmpty(voiceCommandHoldover))
            {
                // The held command is copied and the field cleared before GetTransText runs, so a
                // later StopEvent does not pick up the same command again.
                string command = voiceCommandHoldover;
                voiceCommandHoldover = null;
                GetTransText(command);
            }
        }

        /// <summary>
        /// Resets the voice command state (command, last spoken content, last macro keyword, stable
        /// chunks, audio interval and same-packet flag), then hides the tooltip through
        /// RunOnUiThread.
        /// </summary>
        private void ClearCommandProps()
        {
            logger.LogDebug("ClearCommandProps()");

            voiceCommand = string.Empty;
            lastSpokenContent = string.Empty;
            lastMacroKeyword = string.Empty;
            stableChunks.Clear();
            audioInterval = 0;
            isSamePacket = false;

            this.RunOnUiThread(() =>
            {
                m_ttip.Hide();
            });
        }

        /// <summary>
        /// The masking regex skips backslash-escaped characters inside the value, so a password
        /// containing an escaped quote is masked whole. For example, "authorization":"ab\"c" is
        /// logged as "authorization":"***".
        /// </summary>
        private void SendTextMessageToServer(string textMessage)
        {
            // The start message carries the service password as "authorization"; it is masked in the log.
            logger.LogDebug("SendTextMessageToServer({Message})", System.Text.RegularExpressions.Regex.Replace(textMessage, @"(""authorization"":"")(?:[^""\\]|\\.)*""", "$1***\""));

            try
            {
                // Sends only when a socket exists and reports itself alive; otherwise the message
                // is dropped with a warning. SendAsync gets no completion callback and is not
                // awaited, and an exception thrown by the call is logged, not rethrown.
                if (_webSocket?.IsAlive == true)
                    _webSocket.SendAsync(textMessage, null);
                else logger.LogWarning("FAILED to send text message because WebSocket is not connected.");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to SendTextMessageToServer");
            }
        }

        /// <summary>
        /// Serializes with camel-case property names, so Method is written as "method".
        /// DefaultValueHandling.Ignore drops every property left at its default (null, 0, false).
        /// Formatting.None puts the whole message on one line.
        /// </summary>
        private void SendJSONMessageToServer(VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage msg)
        {
            Newtonsoft.Json.JsonSerializerSettings jsonSettings = new()
            {
                DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver()
                {
                    NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                }
            };

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(msg, Newtonsoft.Json.Formatting.None, jsonSettings);

            SendTextMessageToServer(json);
        }

        /// <summary>
        /// The outline is stroked with a transparent pen, so nothing visible is drawn; the visible
        /// effect is the region DrawRoundRect sets, which clips the panel's corners.
        /// </summary>
        private void pnlTemplate_Paint(object sender, PaintEventArgs e)
        {
            Graphics graph = e.Graphics;
            // The outline (and the region set from it) is the whole panel's, whatever part is
            // repainted; the width and height are reduced by one so the right and bottom edges
            // fall inside the panel.
            DrawRoundRect(graph, Pens.Transparent, pnlTemplate.ClientRectangle.Left, pnlTemplate.ClientRectangle.Top, pnlTemplate.ClientRectangle.Width - 1,
                    pnlTemplate.ClientRectangle.Height - 1, 10);
            base.OnPaint(e);
        }

        /// Rounds the corners of the panel without the use of a user control.
      
        public void DrawRoundRect(Graphics g, Pen p, float X, float Y, float width, float height, float radius)
        {
            // Builds a closed path clockwise from the top-left: top edge, top-right arc (starting
            // at 270 degrees, sweeping 90), right edge, bottom-right arc, bottom edge, bottom-left
            // arc, left edge and top-left arc. Each arc sits in a square of side 2 × radius, and
            // GraphicsPath joins each segment's end to the next one's start.
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

            gp.AddLine(X + radius, Y, X + width - (radius * 2), Y);

            gp.AddArc(X + width - (radius * 2), Y, radius * 2, radius * 2, 270, 90);

            gp.AddLine(X + width, Y + radius, X + width, Y + height - (radius * 2));

            gp.AddArc(X + width - (radius * 2), Y + height - (radius * 2), radius * 2, radius * 2, 0, 90);

            gp.AddLine(X + width - (radius * 2), Y + height, X + radius, Y + height);

            gp.AddArc(X, Y + height - (radius * 2), radius * 2, radius * 2, 90, 90);

            gp.AddLine(X, Y + height - (radius * 2), X, Y + radius);

            gp.AddArc(X, Y, radius * 2, radius * 2, 180, 90);

            gp.CloseFigure();

            g.DrawPath(p, gp);

            // Whatever Graphics is passed in, the path becomes pnlTemplate's region, so the panel
            // is clipped, and only shown and hit-tested, inside the rounded outline.
            pnlTemplate.Region = new Region(gp);
        }

        private void picEdit_Click(object sender, EventArgs e)
        {
            logger.LogDebug("picEdit_Click()");

            try
            {
                // Opens the report template setup page under restUrl. Any failure to start it is
                // only logged.
                Process.Start(restUrl + @"/exa#setup/reporttemplate/all");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to picEdit_Click");
            }
        }

        /// <summary>
        /// Only hides the panel; the entered template fields keep their values.
        /// </summary>
        private void picCancel_Click(object sender, EventArgs e)
        {
            pnlTemplate.Visible = false;
        }

        /// <summary>
        /// Clears the name and the three macro keyword boxes; checked modalities are left as they
        /// are.
        /// </summary>
        private void ResetTemplateFields()
        {
            logger.LogDebug("ResetTemplateFields()");

            txtTemplateName.Text = "";
            txtMacroKeyword.Text = "";
            txtMacroKeywordUpdate.Text = "";
            txtMacroKeywordDelete.Text = "";
        }
        private void tcTM_Selected(object sender, TabControlEventArgs e)
        {
            // Passes the selected tab's caption, or null when the event carries no tab page.
            updateTMPage(e.TabPage?.Text);
        }

        /// <summary>
        /// Ids of the checked modalities, comma separated, as the template API takes them.
        /// </summary>
        private static string CheckedModalities(CheckedListBox chkList)
        {
            // Joins the Ids of the checked items in their checked order, so Ids 3 and 7 give "3,7"
            // and no checked items give an empty string.
            return string.Join(",", chkList.CheckedItems.Cast<VALDATOR.ExaTrans.WinApp.Common.TemplateListItem>().Select(m => m.Id));
        }

        /// <summary>
        /// Tells the user why the server refused a template insert or update; on success reloads
        /// the templates and closes the Template Manager.
        /// </summary>
        private void TemplateChanged(string result, string success, string failure)
        {
            // "EXISTS" is tested before the expected success value. Any other result that differs
            // from success, null included, shows the caller's failure text and leaves the panel
            // open.
            if (result == "EXISTS")
            {
                this.ShowMessageBox("A template with this name already exists.");
            }
            else if (result != success)
            {
                this.ShowMessageBox(failure);
            }
            else
            {
                LoadTemplates(cmbTemplate);
                pnlTemplate.Visible = false;
            }
        }

        /// <summary>
        /// Creates a template from the editor's report, with the name, macro keyword and
        /// modalities of the New page.
        /// </summary>
        private void btnTemplateSave_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnTemplateSave_Click()");
            // A blank or whitespace-only name, or no checked modality, stops the save before the
            // editor is read.
            if (string.IsNullOrWhiteSpace(txtTemplateName.Text) || chkModalityAddList.CheckedItems.Count == 0)
            {
                this.ShowMessageBox("Please enter the template name and select a modality.");
                return;
            }
            try
            {
                // The whole editor content is saved as RTF into content, which becomes the
                // template body.
                textControl1.Save(out string content, TXTextControl.StringStreamType.RichTextFormat, new TXTextControl.SaveSettings());
                var result = api.SaveReportTemplate(TranscriptionObj.host_name, TranscriptionObj.company_id, TranscriptionObj.user_id, content,
                    txtTemplateName.Text.Trim(), true, false, CheckedModalities(chkModalityAddList), txtMacroKeyword.Text.Trim());
                TemplateChanged(result, "INSERT", "Unable to save the template.");
            }
            catch (Exception ex)
            {
                // Errors are only logged; the user gets no message and the panel stays open.
                logger.LogError(ex, "Unable to btnTemplateSave_Click");
            }
        }

        /// <summary>
        /// Replaces the chosen template's text with the editor's report and sets its keyword and
        /// modalities from the Update page.
        /// </summary>
        private void btnTMUpdate_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnTMUpdate_Click()");
            var item = ddTMUpdate.SelectedItem as VALDATOR.ExaTrans.WinApp.Common.TemplateListItem;
            // A missing selection, an item whose Id is "-1", or no checked modality is refused
            // with a message.
            if (item == null || item.Id == "-1" || chkModalityUpdateList.CheckedItems.Count == 0)
            {
                this.ShowMessageBox("Please select a template and a modality.");
                return;
            }
            try
            {
                textControl1.Save(out string content, TXTextControl.StringStreamType.RichTextFormat, new TXTextControl.SaveSettings());
                // The template keeps its existing name from the selected item; only the body,
                // modalities and keyword come from the form. The string Id is converted to a
                // 64-bit number for the call.
                var result = api.UpdateReportTemplate(TranscriptionObj.host_name, TranscriptionObj.company_id, TranscriptionObj.user_id, content,
                    item.Name, true, false, Convert.ToInt64(item.Id), CheckedModalities(chkModalityUpdateList), txtMacroKeywordUpdate.Text.Trim());
                TemplateChanged(result, "UPDATE", "Unable to update the template.");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to btnTMUpdate_Click");
            }
        }

        private void btnTMDelete_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnTMDelete_Click()");
            var item = ddTMDelete.SelectedItem as VALDATOR.ExaTrans.WinApp.Common.TemplateListItem;
            if (item == null || item.Id == "-1")
            {
                this.ShowMessageBox("Please select a template.");
                return;
            }
            // Deletion goes ahead only when the user answers Yes to the confirmation.
            if (this.ShowMessageBox("Delete the template " + item.Name + "?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                // A null or empty reply from the api counts as failure; any non-empty reply counts
                // as success, reloads the templates and hides the panel.
                if (string.IsNullOrEmpty(api.DeleteReportTemplate(TranscriptionObj.host_name, TranscriptionObj.company_id, TranscriptionObj.user_id, Convert.ToInt64(item.Id))))
                {
                    this.ShowMessageBox("Unable to delete the template.");
                    return;
                }
                LoadTemplates(cmbTemplate);
                pnlTemplate.Visible = false;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to btnTMDelete_Click");
            }
        }

        private void ddTMDelete_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("ddTMDelete_SelectedIndexChanged()");

            if (ddTMDelete.SelectedItem != null)
            {
                // Fills the keyword box from the newly selected item, then hands the selection to
                // SetModalities along with the delete page's modality list.
                txtMacroKeywordDelete.Text = ((VALDATOR.ExaTrans.WinApp.Common.TemplateListItem)ddTMDelete.SelectedItem).MacroKeyword;
                SetModalities(ddTMDelete, chkModalityDeleteList);
            }
        }


        private void ddTMUpdate_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("ddTMUpdate_SelectedIndexChanged()");

            if (ddTMUpdate.SelectedItem != null)
            {
                // Same as the delete page: shows the selected item's macro keyword, then calls
                // SetModalities with the update page's modality list.
                txtMacroKeywordUpdate.Text = ((VALDATOR.ExaTrans.WinApp.Common.TemplateListItem)ddTMUpdate.SelectedItem).MacroKeyword;
                SetModalities(ddTMUpdate, chkModalityUpdateList);
            }
        }

        private void SendStartDictationMessage()
        {
            logger.LogDebug("SendStartDictationMessage()");

            // The text before the cursor is trimmed with TrimWhitespace before being tested as
            // dictation context.
            string dictationContextText = TrimWhitespace(GetCursorPosText());

            // Do not send dictation context text if empty
            // a) is an empty line
            // b) has a terminating caps character
            VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage msg = new()
            {
                Method = "STARTDICTATION",
                Params = new VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage.JobParams()
                {
                    Id = nVoqUserName,
                    Authorization = nVoqPassword,
                    AudioFormat = new VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage.AudioFormat() {
                        Encoding = "pcm-16khz",
                        SampleRate = 16000
                    },
                    SnsContext = new VALDATOR.ExaTrans.WinApp.Common.WebSocketDictationMessage.SNSContext()
                }
            };

            // Context is attached only when the trimmed text is non-empty and does not end with
            // any entry of capsChars. A trailing space is then appended, and the selection offset
            // is set to the editor's input position.
            if (dictationContextText != string.Empty && !capsChars.Any(x => dictationContextText.EndsWith(x)))
            {
                msg.Params.SnsContext.DictationContextText = dictationContextText + " ";
                msg.Params.SnsContext.SelectionOffset = textControl1.InputPosition.TextPosition;
            }

            // Asks the server to return both stable and hypothesis text.
            msg.Params.ReturnSubscriptions = ["STABLETEXT", "HYPOTHESISTEXT"];

            // Company and Product are null when the assembly lacks those attributes.
            msg.Params.AdditionalParams = new
            {
                Company = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyCompanyAttribute>()?.Company,
                Product = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyProductAttribute>()?.Product,
                Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
            };
            msg.Params.ExternalId = accession_no;
            msg.Params.Microphone = VALDATOR.ExaTrans.WinApp.Microphones.Microphone.GetName();

            // The byte counter is zeroed before the start message is sent, so boundary times
            // computed from it are measured from the start of this dictation.
            audioBytesSent = 0;
            SendJSONMessageToServer(msg);
        }

        /// <summary>
        /// Returns the start of the cursor's line up to the position computed below. When that
        /// position falls before the line's start, it returns text from an earlier line instead.
        /// </summary>
        private string GetCursorPosText()
        {
            logger.LogDebug("GetCursorPosText()");

            string retVal = string.Empty;
            var line = textControl1.Lines.GetItem(textControl1.InputPosition.TextPosition);
            var val = line.Text;
            var start = line.Start;
            // Worked example: with a selection start of 14 and a line start of 10, cursorX is 5
            // and the first 5 characters of the line are returned.
            var cursorX = textControl1.Selection.Start - start + 1;
            if (cursorX > 0)
            {
                retVal = val.Substring(0, cursorX);
            }
            else if (cursorX < 0 && line.Number > 0)
            {
                TXTextControl.Line? line2 = null;
                for (var i = line.Number - 1; cursorX < 0 && i >= 0; i--)
                {
                    line2 = textControl1.Lines[i];
                    cursorX += line2?.Length ?? 0;
                }

                retVal = line2?.Text.Substring(0, cursorX) ?? string.Empty;
            }
            else if (cursorX == 0 && line.Number > 0)
            {
                var line2 = textControl1.Lines[line.Number - 1];
                if (line2 != null)
                {
                    retVal = line2.Text;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Trims only the listed characters from both ends; a line feed, for example, is not in the
        /// list and stays. A null input returns null.
        /// </summary>
        private static string TrimWhitespace(string value)
        {
            return value?.Trim([
                ' ',     // Space
                '\t',    // Tab
                '\u00A0', // Non-breaking space
                '\u1680', // Ogham space mark
                '\u2000', // En quad
                '\u2001', // Em quad
                '\u2002', // En space
                '\u2003', // Em space
                '\u2004', // Three-per-em space
                '\u2005', // Four-per-em space
                '\u2006', // Six-per-em space
                '\u2007', // Figure space
                '\u2008', // Punctuation space
                '\u2009', // Thin space
                '\u200A', // Hair space
                '\u202F', // Narrow no-break space
                '\u205F', // Medium mathematical space
                '\u3000', // Ideographic space
                '\u2029', // Paragraph separator
            ]);
        }

        /// <summary>
        /// The settings are saved and awaited before the form reacts to the changed setting.
        /// </summary>
        private async void userSettingsControl_Change(object sender, VALDATOR.ExaTrans.WinApp.UserSettings.UserSettingsChangeEventArgs e)
        {
            logger.LogDebug("userSettingsControl_Change({SettingName})", e.SettingName);

            await userSettings.SaveAsync(exaApi, restUrl, user_id);

            switch (e.SettingName)
            {
                case "Theme":
                    SetStyles();
                    break;

                case "ShowEnableApprovals":
                    chkEnableApprovals.Visible = userSettings.ShowEnableApprovals;

                    // Checked is set to the opposite of visibility. Hiding the box checks it, and
                    // through chkEnableApprovals_CheckedChanged that enables the approve buttons.
                    // Showing it unchecks it and disables them until the user checks it.
                    chkEnableApprovals.Checked = !userSettings.ShowEnableApprovals;
                    break;

                default:
                    break;
            }
        }

        private void userSettingsControl_ButtonClick(object sender, VALDATOR.ExaTrans.WinApp.UserSettings.UserSettingsButtonClickEventArgs e)
        {
            logger.LogDebug("userSettingsControl_ButtonClick({Engine}, {Command})", e.Engine, e.Command);

            // The engine name is compared in lower case, but command names must match exactly. An
            // unknown engine or command does nothing.
            switch (e.Engine?.ToLower())
            {
                case "dragon":
                    switch (e.Command)
                    {
                        case "Add New User":
                            // The form stops being topmost before the engine dialog is opened, and
                            // this method leaves it that way afterwards.
                            TopMost = false;
                            // A null engine control makes the null-conditional status check
                            // unequal to Enabled, so the "not available" message is shown instead.
                            if (axDgnEngineControl1?.DlgStatusGet(DgnDialogConstants.DNS_DLG_ADDUSER) == DgnDlgStatusConstants.DNS_DSC_Enabled)
                                axDgnEngineControl1.DlgShow(DgnDialogConstants.DNS_DLG_ADDUSER, 0);
                            else
                                this.ShowMessageBox("New User window is currently not available.");
                            break;
                        case "Add New Command":
                            TopMost = false;
                            if (axDgnEngineControl1?.DlgStatusGet(DgnDialogConstants.DNS_DLG_NEWCMD) == DgnDlgStatusConstants.DNS_DSC_Enabled)
                                axDgnEngineControl1.DlgShow(DgnDialogConstants.DNS_DLG_NEWCMD, 0);
                            else
                                this.ShowMessageBox("New Command window is currently not available.");
                            break;
                        case "Command Browser":
                            TopMost = false;
                            if (axDgnEngineControl1?.DlgStatusGet(DgnDialogConstants.DNS_DLG_COMMANDS) == DgnDlgStatusConstants.DNS_DSC_Enabled)
                                axDgnEngineControl1.DlgShow(DgnDialogConstants.DNS_DLG_COMMANDS, 0);
                            else
                                this.ShowMessageBox("Command Browser is currently not available.");
                            break;
                        case "Options":
                            TopMost = false;
                            if (axDgnEngineControl1?.DlgStatusGet(DgnDialogConstants.DNS_DLG_OPTIONS) == DgnDlgStatusConstants.DNS_DSC_Enabled)
                                axDgnEngineControl1.DlgShow(DgnDialogConstants.DNS_DLG_OPTIONS, 0);
                            else
                                this.ShowMessageBox("Options window is currently not available.");
                            break;
                        default:
                            break;
                    }
                    break;

                case "nvoq":
                    switch (e.Command)
                    {
                        case "Substitutions":
                            // Each nVoq dialog is created fresh, themed, and shown modally, but
                            // only if the new form is not already disposed.
                            var substitutions = new Substitutions();
                            if (!substitutions.IsDisposed)
                            {
                                theme.Apply(substitutions);
                                substitutions.ShowDialog();
                            }
                            break;
                        case "Vocabulary":
                            var vocabulary = new VocabularyList();
                            if (!vocabulary.IsDisposed)
                            {
                                theme.Apply(vocabulary);
                                vocabulary.ShowDialog();
                            }
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        public long GetCurrentStudy(string msg)
        {
            logger.LogDebug("GetCurrentStudy({Msg})", Program.LaunchUrlForLog(msg));

            // Parses everything after the first '?'; a message without '?' is parsed whole.
            var query = HttpUtility.ParseQueryString(msg.Substring(msg.IndexOf("?") + 1));
            // A missing or empty study_id gives 0. Otherwise the value is converted to long, so
            // "…?study_id=42&mode=view" gives 42, and a non-numeric value throws.
            if (string.IsNullOrEmpty(query[@"study_id"]))
                return 0;
            else
                return Convert.ToInt64(query[@"study_id"]);
        }

        public void StudyLock(string btnAction = "", long study_id = 0)
        {
            logger.LogDebug("StudyLock({Action})", btnAction);

            try
            {
                if (TranscriptionObj != null)
                {
                    // A positive study_id argument takes precedence over the transcription's own
                    // study. With no transcription object nothing is locked.
                    study_id = study_id > 0 ? study_id : TranscriptionObj.study_id;
                    logger.LogInformation("Locking study - {StudyId} - sessionid-{SessionId}", study_id, TranscriptionObj.session_id);
                    // The launched-from value is passed only for the "skip_study" action; any
                    // other action sends an empty string.
                    api.LockUnLockStudy(TranscriptionObj.host_name, TranscriptionObj.company_id, study_id, TranscriptionObj.user_id, userName, "lock", btnAction == "skip_study" ? TranscriptionObj.exatrans_launched_from : @"");
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to StudyLock");
            }
        }


        private void chkEnableApprovals_CheckedChanged(object sender, EventArgs e)
        {
            // Both approve buttons follow the checkbox.
            btnApprove.Enabled = chkEnableApprovals.Checked;
            btnApproveNext.Enabled = chkEnableApprovals.Checked;
        }

        private void picboxUndo_Click(object sender, EventArgs e)
        {
            logger.LogDebug("picboxUndo_Click()");
            textControl1.Undo();
        }

        private void picboxRedo_Click(object sender, EventArgs e)
        {
            logger.LogDebug("picboxRedo_Click()");
            textControl1.Redo();
        }

        private void picboxFind_Click(object sender, EventArgs e)
        {
            logger.LogDebug("picboxFind_Click()");
            textControl1.Find();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            logger.LogDebug("pictureBox1_Click()");
            // Opens the editor's spell check dialog.
            textControl1.SpellCheckDialog();
        }

        private void btnPreviewReport_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnPreviewReport_Click()");
            // The preview is titled with "Report " followed by the current study id.
            textControl1.PrintPreview("Report " + TranscriptionObj.study_id);
        }

        private void btnAllCaps_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnAllCaps_Click()");

            // Uppercases the selection one character at a time inside a single undo action, so one
            // Undo reverts the whole change. The original selection is then restored; for example,
            // start 5 and length 3 uppercases positions 5, 6 and 7.
            var start = textControl1.Selection.Start;
            var len = textControl1.Selection.Length;
            textControl1.BeginUndoAction("All Caps");
            for (var i = 0; i < len; i++)
            {
                textControl1.Select(start + i, 1);
                textControl1.Selection.Text = textControl1.Selection.Text.ToUpper();
            }
            textControl1.EndUndoAction();
            textControl1.Selection.Start = start;
            textControl1.Selection.Length = len;
        }
    }
}
