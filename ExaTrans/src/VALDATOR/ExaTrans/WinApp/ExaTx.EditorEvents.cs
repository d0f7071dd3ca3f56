/*
 * Handles the editor form's events. Keystrokes in the text control drive autocorrect, word counts
 * and the configurable approve, save and skip shortcuts. Mouse events move selected text by
 * hand-rolled drag and drop, and microphone buttons start or stop dictation or run mapped actions.
 * Audio recorded before the web socket is alive is held in a circular buffer and sent as one
 * backlog; later chunks go straight out. Dragon 360 dictation opens a shared session, wraps the
 * text control and opens a VUI controller, and closing the form tears this down along with the
 * timers, viewer and study lock.
 */
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Dragon360;
using VALDATOR.ExaTrans.WinApp.Extensions;
using VALDATOR.ExaTrans.WinApp.Microphones;
using Microsoft.Extensions.Logging;
using NAudio.Wave;
using Nuance.SpeechAnywhere;
using Nuance.SpeechAnywhere.Custom;
using Nuance.SpeechAnywhere.Session;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {

        //Filter out macro text
        private string FilterMacroCommands(string text)
        {
            // Any exception is logged and the text filtered so far is returned, so a failing
            // filter never stops the caller.
            try
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return text;
                }

                // Matches are taken on the normalized form of the text, so their values are
                // normalized keywords and their positions need not line up with the raw text.
                MatchCollection foundMacroCommandsText = macroCommandsRegex.Matches(TemplateListItem.NormalizeMacroKeyword(text));

                if (foundMacroCommandsText.Count == 0)
                {
                    return text;
                }

                // When the raw text yields as many matches as the normalized text, the regex
                // strips them directly; otherwise each normalized match is located in the raw text
                // by scanning character positions.
                if (foundMacroCommandsText.Count != macroCommandsRegex.Matches(text).Count)
                {
                    foreach (Match macroCommandsText in foundMacroCommandsText)
                    {
                        int? macroStartPos = null;
                        int? macroEndPos = null;

                        // The first index whose normalized suffix begins with the macro becomes
                        // the start. Later indices then test whether the raw slice from the start
                        // to i normalizes to exactly the macro value, which gives the raw length.
                        for (int i = 0; i <= text.Length; i++)
                        {
                            // The nullable's ToString is empty while it has no value, so this
                            // branch runs until a start has been found.
                            if (string.IsNullOrWhiteSpace(macroStartPos.ToString()))
                            {
                                if (TemplateListItem.NormalizeMacroKeyword(text.Substring(i)).StartsWith(macroCommandsText.Value))
                                {
                                    macroStartPos = i;
                                }
                            }
                            else
                            {
                                if (TemplateListItem.NormalizeMacroKeyword(text.Substring(i)).StartsWith(macroCommandsText.Value))
                                {
                                    // Each later index where the macro also begins moves the start
                                    // forward by one position.
                                    macroStartPos = macroStartPos + 1;
                                }

                                // i minus the start is the slice length, and i runs up to
                                // text.Length, so the slice may reach the very end of the text.
                                if (TemplateListItem.NormalizeMacroKeyword(text.Substring(macroStartPos.Value, i - macroStartPos.Value)) == macroCommandsText.Value)
                                {
                                    // macroEndPos holds a length, not an end index: a start of 4
                                    // and a match found at i = 9 give a length of 5, so characters
                                    // 4 to 8 are cut below.
                                    macroEndPos = i - macroStartPos.Value;
                                    break;
                                }
                            }
                        }

                        // If either bound was not found, the text stays unchanged for this macro;
                        // each cut shortens the text before the next match is searched.
                        text = macroStartPos != null && macroEndPos != null ? text.Substring(0, macroStartPos.Value) + text.Substring(macroStartPos.Value + macroEndPos.Value) : text;
                    }
                }
                else
                {
                    text = macroCommandsRegex.Replace(text, string.Empty);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Exception in FilterMacroCommands");
            }

            return text;
        }
        //To save location in both screen mode
        private void ExaTx_LocationChanged(object sender, EventArgs e)
        {
            // Saves only while the form is visible, so moves made while it is hidden are not
            // stored.
            if (Visible)
            {
                SaveScreenLocation();
            }
        }

        /// <summary>
        /// Leaves the study when the editor closes: stops dictation and the player, unlocks the
        /// study, closes the viewer, keeps the spelling dictionaries and ends the speech engine
        /// that was started.
        /// </summary>
        private void ExaTx_FormClosed(object sender, FormClosedEventArgs e)
        {
            logger.LogDebug("ExaTx_FormClosed()");
            timer1.Stop();
            shutdownTimer.Stop();
            StopEvent();
            sh?.Close();
            Unlock();
            CloseViewer();
            SaveDictionary();
            // The three speech shutdowns share one try, so an exception in an earlier one skips
            // the later ones; each runs only when its flag shows that engine was started.
            try
            {
                if (bDS360Enabled)
                {
                    CloseSharedSession();
                }
                if (_startedFD)
                {
                    LogoutFDUser();
                }
                if (bDgnUserLoaded)
                {
                    ReleaseDragonSDKObjects();
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to end the speech engine");
            }
        }

        //for auto correct on space
        private void textControl1_KeyPress(object sender, KeyPressEventArgs e)
        {
            var previousText = string.Empty;
            bTxChanged = true; //flag to check if textcontrol content has changed
            TranscriptionObj.bTxChanged = true;
            //New autocorrect feature, on key press text will be autocorrect only after space and punctuation         
            var validKeys = new char[] { ',', '.', '\r', '\t', ' ' };
            // After the change flags are set, any key other than these separators returns, so
            // counting and autocorrect run only when a word has just been finished.
            if (!validKeys.Contains(e.KeyChar)) return;
            // The counts follow each word typed, spelled right or not; an autocorrect below counts again.
            CountCalc();
            if (textControl1.MisspelledWords == null || textControl1.MisspelledWords.Count == 0) return;

            var currentPosition = textControl1.InputPosition.TextPosition;
            // GetItem returns the misspelled word at the caret's text position, or null when there
            // is none.
            var misspelledWord = textControl1.MisspelledWords.GetItem(currentPosition);
            // Autocorrect acts only when the misspelled word ends right at the caret, i.e. at the
            // word just typed before this separator key; no misspelled word there means nothing to do.
            if (misspelledWord == null) return;
            // Worked case: a word with Start 10 and Length 4 gives 14, which matches a caret
            // position of 13, the zero-based spot just after its last character.
            if (((misspelledWord.Start + misspelledWord.Length) != currentPosition + 1))
            {
                previousText = misspelledWord.Text;
                return;
            }
            if (misspelledWord.Text == previousText)
            {
                previousText = misspelledWord.Text;
                return;
            }

            previousText = misspelledWord.Text;
            // A replacement happens only when the autocorrect table holds the misspelled text as a
            // key.
            if (htAutoCorrect != null && htAutoCorrect.Count > 0)
            {
                if (htAutoCorrect.ContainsKey(previousText))
                {
                    // Marking the key handled keeps the separator from being typed, since the
                    // replacement already ends with a space; a comma or period typed after the
                    // word therefore becomes that space.
                    e.Handled = true;
                    var replacement = htAutoCorrect[previousText]?.ToString() + " ";
                    textControl1.MisspelledWords.Remove(misspelledWord, replacement);
                    // Places the caret after the replacement and its trailing space (misspelledWord.Start is
                    // one-based, Select zero-based).
                    textControl1.Select(misspelledWord.Start - 1 + replacement.Length, 0);
                }
            }
            CountCalc();
            // Scrolls so the caret stays in view after the text has changed length.
            textControl1.InputPosition.ScrollTo();
        }

        private void textControl1_KeyUp(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode.ToString().ToLower();
            // These are the ASCII letter and digit ranges. 96–105 also count as numeric only when
            // the key name says numpad, because those values are shared with lowercase letters.
            // The key's own code: Mono's KeyValue also carries the Ctrl/Shift bits, so a
            // shortcut such as Ctrl+1 would fall outside these ranges there.
            var isAlphabet = ((int)e.KeyCode >= 65 && (int)e.KeyCode <= 90) || ((int)e.KeyCode >= 97 && (int)e.KeyCode <= 122);
            var isNumeric = ((int)e.KeyCode >= 48 && (int)e.KeyCode <= 57) || ((int)e.KeyCode >= 96 && (int)e.KeyCode <= 105 && key.Contains("numpad"));
            // Enter inside a numbered list whose restart flag is set clears that flag, so the new
            // item continues the numbering instead of restarting it.
            if (e.KeyCode == Keys.Return && textControl1.Selection.ListFormat.Type == TXTextControl.ListType.Numbered && textControl1.Selection.ListFormat.RestartNumbering)
            {
                textControl1.Selection.ListFormat.RestartNumbering = false;
            }
            // These conditions match the ones KeyDown uses to run an action, so a typed character
            // is removed only when a shortcut actually fired.
            if (isNVoq || isDragon)
            {
                if (isAlphabet || isNumeric)
                {
                    if (!isAddendum)
                    {
                        // KeyUp only checks whether any shortcut matched; the action itself
                        // already ran in KeyDown.
                        var isKeyControlEvent = match_key_controls(KeyShortcutControl.approve?.key, KeyShortcutControl.approve?.shortcut?.ToLower(), isNumeric, e)
                                               || match_key_controls(KeyShortcutControl.approvenext?.key, KeyShortcutControl.approvenext?.shortcut?.ToLower(), isNumeric, e)
                                               || match_key_controls(KeyShortcutControl.preapprove?.key, KeyShortcutControl.preapprove?.shortcut?.ToLower(), isNumeric, e)
                                               || match_key_controls(KeyShortcutControl.save?.key, KeyShortcutControl.save?.shortcut?.ToLower(), isNumeric, e)
                                               || match_key_controls(KeyShortcutControl.skip?.key, KeyShortcutControl.skip?.shortcut?.ToLower(), isNumeric, e);

                        //Remove explicitly typed or auto typed characters for keyboard-shortcuts
                        // (a key held with Ctrl types no character, so nothing is removed then)
                        if (isKeyControlEvent && !e.Control)
                        {
                            // Selects the one character just before the caret, the one the
                            // shortcut key inserted, and clears it.
                            textControl1.Select(textControl1.InputPosition.TextPosition - 1, 1);
                            textControl1.Selection.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares the configured key name with the pressed key's lower-case Keys name, and the
        /// configured modifier text with the Ctrl and Shift state; an empty key never matches.
        /// </summary>
        public bool match_key_controls(string key, string shortcut, bool isNumeric, KeyEventArgs e)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }
            var keycode = e.KeyCode.ToString().ToLower();
            if (isNumeric)
            {
                // A numeric key name is split on 'd' and the part after it is kept: "d5" and
                // "numpad5" both become "5".
                keycode = keycode.Split('d').Length > 1 ? keycode.Split('d')[1] : keycode; //for numpad
            }
            if (key == keycode)
            {
                // Four cases are accepted: no modifier text with neither Ctrl nor Shift held,
                // "shift" with Shift, "ctrl" with Ctrl, and text holding both words with both keys
                // held. Alt is not checked, and "shift" or "ctrl" alone also accepts the other
                // modifier held.
                if (string.IsNullOrEmpty(shortcut) && !e.Control && !e.Shift
                    || shortcut == "shift" && e.Shift
                    || shortcut == "ctrl" && e.Control
                    || !string.IsNullOrEmpty(shortcut) && shortcut.Contains("shift") && shortcut.Contains("ctrl") && e.Shift && e.Control
                )
                {
                    return true;
                }
            }
            return false;
        }

        private void textControl1_KeyDown(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode.ToString().ToLower();
            // The key's own code: Mono's KeyValue also carries the Ctrl/Shift bits, so a
            // shortcut such as Ctrl+1 would fall outside these ranges there.
            var isAlphabet = ((int)e.KeyCode >= 65 && (int)e.KeyCode <= 90) || ((int)e.KeyCode >= 97 && (int)e.KeyCode <= 122);
            var isNumeric = ((int)e.KeyCode >= 48 && (int)e.KeyCode <= 57) || ((int)e.KeyCode >= 96 && (int)e.KeyCode <= 105 && key.Contains("numpad"));
            // Only the first matching shortcut runs, in the order approve, approve-next,
            // pre-approve, save, skip; a later shortcut given the same key never fires here.
            if (isNVoq || isDragon)
            {
                if (isAlphabet || isNumeric)
                {
                    if (!isAddendum)
                    {
                        if (match_key_controls(KeyShortcutControl.approve?.key, KeyShortcutControl.approve?.shortcut?.ToLower(), isNumeric, e))
                        {
                            DoApprove();
                        }
                        else if (match_key_controls(KeyShortcutControl.approvenext?.key, KeyShortcutControl.approvenext?.shortcut?.ToLower(), isNumeric, e))
                        {
                            // Dictation is stopped before moving on to the next study.
                            StopEvent();
                            DoApproveNext();
                        }
                        else if (match_key_controls(KeyShortcutControl.preapprove?.key, KeyShortcutControl.preapprove?.shortcut?.ToLower(), isNumeric, e))
                        {
                            btnPrelimApprove_Click(sender, e);
                        }
                        else if (match_key_controls(KeyShortcutControl.save?.key, KeyShortcutControl.save?.shortcut?.ToLower(), isNumeric, e))
                        {
                            btnSave_Click(sender, e);
                        }
                        else if (match_key_controls(KeyShortcutControl.skip?.key, KeyShortcutControl.skip?.shortcut?.ToLower(), isNumeric, e))
                        {
                            btnSkip_Click(sender, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each merged field whose short name is in mergeFieldList, its text is loaded as HTML
        /// into a throwaway server control and returned in the internal format, so the field
        /// receives the converted content rather than the HTML source.
        /// </summary>
        private void mailMerge1_fieldMerged(object sender, TXTextControl.DocumentServer.MailMerge.FieldMergedEventArgs e)
        {
            logger.LogDebug("mailMerge_fieldMerged()");
            using (var tx = new TXTextControl.ServerTextControl())
            {
                // Create must run before the server control can load content.
                tx.Create();

                var fieldName = ((TXTextControl.DocumentServer.Fields.MergeField)e.MailMergeFieldAdapter).Name;
                // Keeps the second dot-separated part, trimmed: "Patient.Name" gives "Name"; a
                // name without a dot is only trimmed.
                fieldName = fieldName.Split('.').Length > 1 ? fieldName.Split('.')[1].Trim() : fieldName.Trim();
                if (mergeFieldList.Contains(fieldName))
                {
                    tx.Load(((TXTextControl.DocumentServer.Fields.MergeField)e.MailMergeFieldAdapter).Text, TXTextControl.StringStreamType.HTMLFormat);
                    tx.Save(out byte[] data, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                    e.MergedField = data;
                }
            }
        }

        private void shutdownTimer_Tick(object sender, EventArgs e)
        {
            // Each tick clears the activity flag. If nothing sets it again before the next tick,
            // the process exits at once, so inactivity ends the app within two timer intervals.
            if (bAppActive)
            {
                bAppActive = false;
            }
            else
            {
                logger.LogWarning("App not active for more than 3 hours...Shuttingdown...");
                System.Environment.Exit(0);
            }
        }

        private void textControl1_MouseUp(object sender, MouseEventArgs e)
        {
            // A left mouse-up without a drag only records the current selection; after a drag it
            // inserts the recorded text at the drop point and deletes the original.
            if (e.Button == MouseButtons.Left && Options.DragDropText)
            {
                if (!dragAction)
                {
                    fillSyncSelection();
                }
                else
                {
                    int requiredStart = syncSelection.Start;

                    // Inserting before the original pushes it right by the inserted length: an
                    // original at 20 holding 5 characters, dropped at 8, now starts at 25.
                    if (textControl1.Selection.Start < syncSelection.Start)
                    {
                        requiredStart = syncSelection.Start + syncSelection.Text.Length;
                    }

                    textControl1.Selection.Text = syncSelection.Text;

                    // The caret position after the insertion is saved so it can be restored once
                    // the original text has been deleted.
                    int caretPosition = textControl1.Selection.Start;
                    textControl1.Select(requiredStart, syncSelection.Length);
                    textControl1.Selection.Text = "";
                    textControl1.Selection.Start = caretPosition;
                    // Restores the normal caret width after the wide drag caret set on mouse-down.
                    textControl1.CaretWidth = 1;

                    // A fresh Selection empties the record, so no drag can start until a new
                    // selection is recorded.
                    syncSelection = new TXTextControl.Selection();

                    dragAction = false;

                }
            }
        }

        private void fillSyncSelection()
        {
            syncSelection.Start = textControl1.Selection.Start;
            syncSelection.Length = textControl1.Selection.Length;
            syncSelection.Text = textControl1.Selection.Text;
        }

        private void textControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Options.DragDropText)
            {
                // A drag starts only when a recorded selection exists and the press lands inside
                // it, both ends included.
                if (syncSelection.Length > 0 && textControl1.Selection.Start >= syncSelection.Start && textControl1.Selection.Start <= (syncSelection.Start + syncSelection.Length))
                {
                    dragAction = true;
                    textControl1.CaretWidth = 2;
                }
            }
        }

        private void textControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Options.DragDropText && dragAction)
            {
                textControl1.Selection.Length = 0;
                // Moves the caret under the pointer: the client coordinates are scaled by DPIX and
                // offset by the current scroll location.
                textControl1.InputPosition = new TXTextControl.InputPosition(new Point(e.X * DPIX + textControl1.ScrollLocation.X, e.Y * DPIX + textControl1.ScrollLocation.Y));
            }
        }

        public bool CheckBeforeApprove()
        {
            logger.LogDebug("CheckBeforeApprove()");
            bool result = false;
            try
            {
                // With the option off, approval proceeds without asking.
                if (Options.CheckFlagBeforeApprove)
                {
                    // The flag combo marks its flags by checking them and leaves SelectedItem
                    // null, so the first checked flag stands in for it.
                    CCBoxItem flag = (CCBoxItem)ccb.SelectedItem ?? ccb.CheckedItems.Cast<CCBoxItem>().FirstOrDefault(f => f.Value != -1);
                    {

                        // Value -1 marks the placeholder entry, and no entry at all means no flag
                        // was chosen. On any exception the result stays false and approval is blocked.
                        if (flag == null || flag.Value == -1)
                        {
                            // Answering Yes lets approval proceed even though no flag was chosen.
                            result = this.ShowMessageBox("Flag has not changed. Would you still like to proceed...", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to CheckBeforeApprove");
            }
            return result;
        }
        public bool CheckBlank()
        {
            logger.LogDebug("CheckBlank()");
            bool result = false;
            try
            {
                // When bTxChanged is false the user is told and false is returned, so the caller
                // does not go on to create the report.
                if (!bTxChanged)
                {
                    this.ShowMessageBox("Cannot create blank reports", "INFORMATION", MessageBoxButtons.OK, MessageBoxIcon.None);
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to CheckBlank");
            }
            return result;
        }
        public void LoadDS360()
        {
            logger.LogDebug("LoadDS360()");
            try
            {
                // The steps run in this order: place the shared speech bar, open the session
                // (which must precede any VUI controller), wrap the text control, then open the
                // controller on it.
                Nuance.SpeechAnywhere.WindowsForms.SpeechBar.SharedSpeechBar.SetInitialPosition(100, 100, true, true);
                OpenSharedSession();

                // Dictated text counts as an edit, as Dragon's MakeChanges does: recounted and marked changed.
                myTxControls = new CustomTxTextControl[] { new CustomTxTextControl(textControl1, () =>
                {
                    CountCalc();
                    bTxChanged = TranscriptionObj.bTxChanged = true;
                }) };

                InitializeVuiController();
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the editor stays open without Dragon 360 dictation.
                logger.LogError(ex, "Unable to LoadDS360");
            }

        }

        /// <summary>
        /// Opens the Shared VUI Session - should be called once and before interact with any VUI Controller
        /// </summary> 

        public void OpenSharedSession()
        {
            logger.LogDebug("OpenSharedSession()");
            try
            {
                logger.LogInformation("Opening D360...with username {UserName}", userName);
                // A failure here is only logged, so LoadDS360 still goes on to initialize the VUI
                // controller afterwards.
                SharedSession.Open(userName, d360OrgToken, partnerGuid, "ExaTrans");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to OpenSharedSession");
            }
        }
        /// <summary>
        /// Closes the Shared VUI Session - should be called as the app exits
        /// </summary>
        public void CloseSharedSession()
        {
            logger.LogDebug("CloseSharedSession()");
            try
            {
                logger.LogInformation("Closing D360 Session....");
                SharedSession.Close();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to CloseSharedSession");
            }
        }


        /// <summary>
        /// Initializes the Vui Controller 
        /// </summary> 
        private void InitializeVuiController()
        {
            logger.LogDebug("InitializeVuiController()");
            SharedSession.RecordingStarted += new RecordingStarted(SharedSession_RecordingStarted);
            SharedSession.RecordingStopped += new RecordingStopped(SharedSession_RecordingStopped);

            vuiController = new VuiController();
            vuiController.Language = "en-us";
            // Gives the single wrapped control the concept name "transcription" before Open
            // receives the array; myTxControls must already be filled, as LoadDS360 does.
            vuiController.SetConceptName(myTxControls[0], "transcription");
            vuiController.Open(myTxControls);
            vuiController.Focused = true;
        }

        private void SharedSession_RecordingStarted()
        {

        }

        private void SharedSession_RecordingStopped()
        {

        }

        private void btnPageDown_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnPageDown_Click()");
            try
            {
                // The page in view is the page of the line at the control's vertical middle; the
                // target is one page past it and is used only if that page exists.
                int currentPage = GetPageAtScrollPosition() + 1;
                logger.LogDebug("btnPageDown-{PageNumber}", currentPage);
                if (currentPage <= textControl1.Pages)
                {
                    // Vertical scroll bars are enabled only while the input position is set, then
                    // turned off again.
                    textControl1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                    textControl1.InputPosition = new TXTextControl.InputPosition(currentPage, 1, 0);
                    textControl1.ScrollBars = System.Windows.Forms.ScrollBars.None;
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to btnPageDown_Click");
            }
        }
        private void btnPageUp_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnPageUp_Click()");
            try
            {
                int currentPage = GetPageAtScrollPosition() - 1;
                logger.LogDebug("btPageUp-{PageNumber}", currentPage);
                // Pages start at 1, so on page 1 the target is 0 and nothing moves.
                if (currentPage > 0)
                {
                    textControl1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
                    textControl1.InputPosition = new TXTextControl.InputPosition(currentPage, 1, 0);
                    textControl1.ScrollBars = System.Windows.Forms.ScrollBars.None;
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to btnPageUp_Click");
            }
        }
        int GetPageAtScrollPosition()
        {
            // Takes the line at x 0 and half the control's height and returns the page it sits on.
            return textControl1.Lines.GetItem(new System.Drawing.Point(0, textControl1.Height / 2)).Page;
        }

        private void cbTemplate_CheckedChanged(object sender, EventArgs e)
        {

        }


        private void updateTMPage(string tabPageText)
        {
            logger.LogDebug("updateTMPage({tabPageText})", tabPageText);
            try
            {
                //Default Modality list - reset the selection mode to single selection if earlier multi select enabled for delete
                chkModalityDeleteList.SelectionMode = SelectionMode.One;
                // The tab's text picks which list is bound. If Update or Delete has no selected
                // template, the cast gives null and reading its keyword throws, which the catch
                // only logs.
                switch (tabPageText)
                {
                    case "New":
                        SetModalities(null, chkModalityAddList);
                        break;
                    case "Update":
                        BindTMTemplates(ddTMUpdate, chkModalityUpdateList);
                        txtMacroKeywordUpdate.Text = ((TemplateListItem)ddTMUpdate.SelectedItem).MacroKeyword;
                        break;
                    case "Delete":
                        BindTMTemplates(ddTMDelete, chkModalityDeleteList);
                        txtMacroKeywordDelete.Text = ((TemplateListItem)ddTMDelete.SelectedItem).MacroKeyword;
                        // Set after binding, this makes the Delete modality list display-only.
                        chkModalityDeleteList.SelectionMode = SelectionMode.None;
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to updateTMPage");
            }

        }

        private void btnTemplateCancel_Click(object sender, EventArgs e)
        {
            pnlTemplate.Visible = false;
        }

        private void cmbFindings_SelectedIndexChanged(object sender, EventArgs e)
        {
            logger.LogDebug("cmbFindings_SelectedIndexChanged()");
            try
            {
                // Id "-1" marks the placeholder entry; any other id must parse as an integer, or
                // Convert throws and the change is only logged.
                if (cmbFindings.SelectedItem != null && ((TemplateListItem)cmbFindings.SelectedItem).Id != "-1")
                {
                    var templateId = Convert.ToInt32(((TemplateListItem)cmbFindings.SelectedItem).Id);
                    var templateName = ((TemplateListItem)cmbFindings.SelectedItem).Name;
                    api.UpdateStudyFindings(TranscriptionObj.host_name, TranscriptionObj.study_id, TranscriptionObj.order_id, templateId, templateName, TranscriptionObj.session_id, TranscriptionObj.user_id, TranscriptionObj.company_id);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to cmbFindings_SelectedIndexChanged");
            }
        }
        //Template Manager - START
        private void btnTemplate_Click(object sender, EventArgs e)
        {
            logger.LogDebug("btnTemplate_Click()");
            // Centres the panel inside the form and keeps its size: a form 1000 wide with a panel
            // 400 wide gives x = 300.
            pnlTemplate.Bounds = new Rectangle((Bounds.Width - pnlTemplate.Bounds.Width) / 2, (Bounds.Height - pnlTemplate.Bounds.Height) / 2, pnlTemplate.Bounds.Width, pnlTemplate.Bounds.Height);
            // Modalities are rebound and the fields reset before the selected tab is filled, since
            // updateTMPage uses the modality lists.
            BindModalities();
            ResetTemplateFields();
            updateTMPage(tcTM.SelectedTab.Text);
            pnlTemplate.Visible = true;
            // The panel is made on first show; Mono stacks that new window under the editor.
            pnlTemplate.BringToFront();
        }

        private void BindModalities()
        {
            logger.LogDebug("BindModalities()");
            try
            {
                // The call comes before the lists are cleared, so if it fails the lists keep their
                // old items; on success all three lists get the same array.
                var data = api.GetModalities(TranscriptionObj.host_name, TranscriptionObj.company_id).ToArray();
                chkModalityAddList.Items.Clear();
                chkModalityUpdateList.Items.Clear();
                chkModalityDeleteList.Items.Clear();
                chkModalityAddList.Items.AddRange(data);
                chkModalityUpdateList.Items.AddRange(data);
                chkModalityDeleteList.Items.AddRange(data);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to BindModalities");
            }
        }
        protected void dateFormat(DataTable dTable)
        {
            logger.LogDebug("dateFormat()");
            // Only row 0 is converted. Each date column present is reformatted with the study's
            // locale and date format, then copied into its prefixed twin column ("Exam_details."
            // or "Patient."), which must exist whenever the plain column does; an empty value
            // becomes an empty string without conversion.
            if (dTable.Rows.Count > 0)
            {
                if (dTable.Columns.Contains("ApprovedDate"))
                {
                    var ApprovedDate = dTable.Rows[0]["ApprovedDate"].ToString();
                    dTable.Rows[0]["ApprovedDate"] = (!string.IsNullOrEmpty(ApprovedDate)) ? api.convertDateFormat(ApprovedDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.ApprovedDate"] = dTable.Rows[0]["ApprovedDate"];
                }
                if (dTable.Columns.Contains("PreApprovedDate"))
                {
                    var PreApprovedDate = dTable.Rows[0]["PreApprovedDate"].ToString();
                    dTable.Rows[0]["PreApprovedDate"] = (!string.IsNullOrEmpty(PreApprovedDate)) ? api.convertDateFormat(PreApprovedDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.PreApprovedDate"] = dTable.Rows[0]["PreApprovedDate"];
                }
                if (dTable.Columns.Contains("TranscribedDate"))
                {
                    var TranscribedDate = dTable.Rows[0]["TranscribedDate"].ToString();
                    dTable.Rows[0]["TranscribedDate"] = (!string.IsNullOrEmpty(TranscribedDate)) ? api.convertDateFormat(TranscribedDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.TranscribedDate"] = dTable.Rows[0]["TranscribedDate"];
                }
                if (dTable.Columns.Contains("DictationDate"))
                {
                    var DictationDate = dTable.Rows[0]["DictationDate"].ToString();
                    dTable.Rows[0]["DictationDate"] = (!string.IsNullOrEmpty(DictationDate)) ? api.convertDateFormat(DictationDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.DictationDate"] = dTable.Rows[0]["DictationDate"];
                }
                if (dTable.Columns.Contains("RequestingDate"))
                {
                    var RequestingDate = dTable.Rows[0]["RequestingDate"].ToString();
                    dTable.Rows[0]["RequestingDate"] = (!string.IsNullOrEmpty(RequestingDate)) ? api.convertDateFormat(RequestingDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.RequestingDate"] = dTable.Rows[0]["RequestingDate"];
                }
                if (dTable.Columns.Contains("StudyReceivedDate"))
                {
                    var StudyReceivedDate = dTable.Rows[0]["StudyReceivedDate"].ToString();
                    dTable.Rows[0]["StudyReceivedDate"] = (!string.IsNullOrEmpty(StudyReceivedDate)) ? api.convertDateFormat(StudyReceivedDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Exam_details.StudyReceivedDate"] = dTable.Rows[0]["StudyReceivedDate"];
                }
                if (dTable.Columns.Contains("StudyDate"))
                {
                    // StudyDate may hold several comma-separated dates; each is converted and the
                    // results are joined with ", ". Unlike the other columns, an empty value is
                    // passed to the converter too.
                    var dates = dTable.Rows[0]["StudyDate"].ToString().Split(',').Select(studyDate => api.convertDateFormat(studyDate, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat));
                    dTable.Rows[0]["StudyDate"] = string.Join(", ", dates);
                    dTable.Rows[0]["Exam_details.StudyDate"] = dTable.Rows[0]["StudyDate"];
                }
                if (dTable.Columns.Contains("DOB"))
                {
                    var DOB = dTable.Rows[0]["DOB"].ToString();
                    dTable.Rows[0]["DOB"] = (!string.IsNullOrEmpty(DOB)) ? api.convertDateFormat(DOB, TranscriptionObj.browserLocale, TranscriptionObj.localeDateFormat) : string.Empty;
                    dTable.Rows[0]["Patient.DOB"] = dTable.Rows[0]["DOB"];
                }
            }
        }
        //Common to record and media playback
        private void _waveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            // Until the first send, each recorded byte goes into the circular _buffer. _pos wraps
            // to 0 at the end, and _isFull records that older bytes have been overwritten. With a
            // length of 8 and _pos at 6, writing 4 bytes fills 6, 7, 0 and 1, leaving _pos at 2
            // and _isFull true.
            if (!isDictationStarted)
            {
                for (int index = 0; index < e.BytesRecorded; index++)
                {
                    _buffer[_pos] = e.Buffer[index];
                    _pos = (_pos + 1) % _buffer.Length;
                    _isFull |= (_pos == 0);
                }
            }
            var bytebuffer = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, bytebuffer, e.BytesRecorded);


            if (_webSocket != null && _webSocket.IsAlive)
            {
                // The first send once the socket is alive carries the whole buffered backlog from
                // GetBytesToSave. After that isDictationStarted is set, buffering stops, and each
                // chunk is sent on its own; audioBytesSent adds up every length sent.
                var sendingBytes = !isDictationStarted ? GetBytesToSave() : bytebuffer;
                audioBytesSent += sendingBytes.Length;
                _webSocket.SendAsync(sendingBytes, null);
                isDictationStarted = true;
            }
        }
        public byte[] GetBytesToSave()
        {
            // Returns the buffered bytes oldest first: when full, the part from _pos to the end
            // comes before the part from 0 to _pos. With a length of 8, _pos at 2 and full, that
            // is indices 2 to 7 then 0 to 1; not full with _pos at 5, it is indices 0 to 4.
            byte[] finalBuf = new byte[_isFull ? _buffer.Length : _pos];
            var firstHalfLength = _isFull ? _buffer.Length - _pos : 0;
            if (firstHalfLength > 0)
                Array.Copy(_buffer, _pos, finalBuf, 0, firstHalfLength);
            if (_pos > 0)
                Array.Copy(_buffer, 0, finalBuf, firstHalfLength, _pos);

            return finalBuf;
        }

        private void MicrophoneOnButtonPress(object sender, MicrophoneButtonEventArgs e)
        {
            logger.LogDebug("MicrophoneOnButtonPress()");
            string recordAction = string.Empty;
            switch (e.Button)
            {
                case MicrophoneButtons.Pause:
                case MicrophoneButtons.Stop:
                    // Pause and Stop toggle the mic only while the status reads "Recording..." and
                    // picRecord's tag is Stop or Pause, so they can only stop recording; Record
                    // always toggles.
                    recordAction = picRecord.Tag.ToString();
                    if (lblRecordStatus.Text == "Recording...")
                    {
                        if (recordAction == "Stop" || recordAction == "Pause")
                        {
                            ToggleMicEvent();
                        }
                    }
                    logger.LogDebug("{Command} ---> Pause/Stop command", e.Button);
                    break;
                case MicrophoneButtons.Record:
                    ToggleMicEvent();
                    logger.LogDebug("{Command} ---> Record command", e.Button);
                    break;
                default:
                    // Other buttons are looked up by enum name in the user's map for the
                    // microphone's family, "Generic" when the family name is null; an unmapped
                    // button does nothing.
                    var buttonName = Enum.GetName(typeof(MicrophoneButtons), e.Button);
                    var microphoneFamilyName = Microphone.FamilyName ?? "Generic";
                    var buttonMap =
                        userSettings?.MicrophoneButtonMaps
                        ?.FirstOrDefault(x => x.MicrophoneFamilyName == microphoneFamilyName)
                       ?.ButtonMaps
                       ?.FirstOrDefault(x => x.Button == buttonName);


                    if (buttonMap != null)
                    {
                        MicrophoneButtonAction(buttonMap.Action, buttonMap.Parameter);
                    }
                    break;
            }
        }
    }
}
