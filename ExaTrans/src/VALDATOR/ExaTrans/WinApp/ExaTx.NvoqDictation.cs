/*
 * Runs voice dictation for the editor form by linking microphone buttons, a websocket speech
 * session and the text control. ToggleMicEvent starts a session: it resets the shared state,
 * starts audio, opens the socket, and blocks until OnOpen or OnClose sets the connect signal
 * before it sends the start message. Socket messages arrive off the UI thread. Stable text is
 * split into voice commands and plain chunks, which go to BindVoiceCommands or GetTransText, and
 * both marshal onto the UI thread. Hypothesis text feeds a tooltip and macro matching. Pausing
 * goes through a cancellable delay into PauseStop, which shares tokenSource, voiceCommandHoldover
 * and the audio/socket fields with the rest of the form.
 */
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using VALDATOR.ExaTrans.WinApp.Microphones;
using VALDATOR.ExaTrans.WinApp.UserSettings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NAudio.Wave;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TXTextControl;
using WebSocketSharp;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only the Record button's release does anything here, and only in hold-to-record mode,
        /// where releasing the button starts the pause countdown. Any other button's release falls
        /// through without action.
        /// </summary>
        private void MicrophoneOnButtonRelease(object sender, MicrophoneButtonEventArgs e)
        {
            logger.LogDebug("MicrophoneOnButtonRelease()");
            if (e.Button == MicrophoneButtons.Record)
            {
                if (userSettings.HoldToRecord)
                {
                    logger.LogInformation("Pausing - Beginning pause delay");
                    lblRecordStatus.SetText("Pausing...");

                    // The new source is stored in tokenSource so that ToggleMicEvent's Cancel can
                    // abort this pending pause. The token goes to both the delay and the
                    // continuation, so a cancelled wait never reaches PauseStop, and PauseStop
                    // checks the token again itself.
                    tokenSource = new CancellationTokenSource();
                    CancellationToken token = tokenSource.Token;
                    Task.Delay(Options.PauseDelayInterval, token).ContinueWith(t1 =>
                    {
                        PauseStop(token);
                    }, token);
                }

                logger.LogDebug("{Command} ---> Record Release command", e.Button);
                return;
            }
        }
        /**
        * These are actions from physical button events. ALWAYS run these from a physical click
        **/
        private void MicrophoneButtonAction(string action, string parameter)
        {
            // Maps a configured action name to an editor operation. "None" and any name not listed
            // here do nothing.
            switch (action)
            {
                case "Insert Text":
                {
                    GetTransText(parameter);
                    break;
                }
                case "Undo":
                {
                    textControl1.Undo();
                    break;
                }
                case "Approve and Next":
                {
                    // This is the only action that calls StopEvent before it runs its approval
                    // step.
                    StopEvent();
                    DoApproveNext();
                    break;
                }
                case "Approve":
                {
                    DoApprove();
                    break;
                }
                case "Next Field":
                {
                    // The boundary request is sent before the caret moves. Any highlight left on
                    // the current selection, such as the light blue from a spoken "select", is
                    // reset to white before the next field is chosen.
                    SendBoundaryRequestToServer();
                    if (textControl1.Selection.Length > 0)
                    {
                        textControl1.Selection.TextBackColor = Color.White;
                    }

                    ToggleNextField();
                    break;
                }
                case "Previous Field":
                {
                    SendBoundaryRequestToServer();
                    if (textControl1.Selection.Length > 0)
                    {
                        textControl1.Selection.TextBackColor = Color.White;
                    }

                    TogglePreviousField();
                    break;
                }
                case "Start of Line":
                {
                    textControl1.StartOfLine();
                    break;
                }
                case "End of Line":
                {
                    textControl1.EndOfLine();
                    break;
                }
                case "Pre-Approve":
                {
                    // PerformClick sends these actions through the buttons' own click handlers, so
                    // they take the same path as a mouse click.
                    btnPrelimApprove.PerformClick();
                    break;
                }
                case "Save":
                {
                    btnSave.PerformClick();
                    break;
                }
                case "Not-Approve":
                {
                    btnDoNotApprove.PerformClick();
                    break;
                }
                case "Skip":
                {
                    btnSkip.PerformClick();
                    break;
                }
                case "None":
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Handlers are attached before Init. Delegate += does not remove duplicates, so calling
        /// this twice would deliver each button event twice.
        /// </summary>
        private void BindMicEvents()
        {
            logger.LogDebug("BindMicEvents()");
            Microphone.ButtonPress += MicrophoneOnButtonPress;
            Microphone.ButtonRelease += MicrophoneOnButtonRelease;
            Microphone.Init();
        }

        /**
         * When the nVoq recording is stopped.
         **/
        private void _waveSource_RecordingStopped(object sender, StoppedEventArgs e)
        {
            logger.LogInformation("nVoq - Recording stopped");
            // Releases any thread waiting on the recording-stopped signal, whichever source raised
            // the event.
            _signalRecordingStopped.Set();
            // StopAudio stops and drops the source itself before this event arrives; only a
            // capture that ended on its own still needs StopAudio (and one AUDIODONE).
            if (sender == _waveSource)
            {
                StopAudio();
            }
        }

        /**
         * When the websocket has been opened.
         **/
        private void _webSocket_OnOpen(object sender, EventArgs e)
        {
            logger.LogInformation("nVoq - Web socket opened");
            // The result is written before the signal is set, so ToggleMicEvent sees "connected"
            // as soon as AwaitSignal returns.
            _connectionResult = "connected";
            _signalConnected.Set();
        }

        /**
         * When a websocket message is received.
         **/
        private void _webSocket_OnMessage(object sender, MessageEventArgs args)
        {
            // This runs on the websocket's thread, so every change to the document below is
            // marshalled onto the UI thread.
            logger.LogDebug("Received data from nVoq: {Data}", args.Data);
            if (args.IsBinary)
            {
                logger.LogWarning("Server unexpectedly sent us binary data.");
            }
            else
            {
                // A payload that deserializes to null leaves method null and matches none of the
                // branches below.
                WebSocketDictationMessage message = JsonConvert.DeserializeObject<WebSocketDictationMessage>(args.Data);
                string method = message?.Method;

                if ("TEXT" == method)
                {
                    // STABLETEXT chunks are inserted or run as commands. HYPOTHESISTEXT only
                    // drives the tooltip and macro detection.
                    if (message.Data.Kind == "STABLETEXT")
                    {
                        string voiceText = message.Data.SubstitutedText;
                        // The lower-case copy is taken before macro filtering, so the "select"
                        // test sees the text as it was spoken.
                        string lowerVoiceText = voiceText.ToLower().Trim();

                        // If what was spoken was a macro command, filter it out of the text chunk and save it for later
                        voiceText = FilterMacroCommands(voiceText);

                        // It's a selection command, so take the rest of the spoken text and try to find it
                        if (lowerVoiceText.IndexOf("select", StringComparison.CurrentCultureIgnoreCase) == 0 && lowerVoiceText.Length > 6)
                        {
                            // Remove the command out of the text
                            string searchText = Regex.Replace(lowerVoiceText, "^select", "", RegexOptions.IgnoreCase);

                            // The document belongs to the UI thread; the spoken text is lower case, so
                            // the search ignores case.
                            this.RunOnUiThread(() =>
                            {
                                // Attempt to find the string in the text
                                int foundPos = textControl1.Find(searchText.Trim(), textControl1.InputPosition.TextPosition, FindOptions.NoMessageBox);
                                // The first search runs forward from the caret. If it misses, the
                                // caret goes to 0 and the search repeats from the start, which
                                // wraps around the document.
                                if (foundPos == -1)
                                {
                                    textControl1.InputPosition = new InputPosition(0);
                                    foundPos = textControl1.Find(searchText.Trim(), 0, FindOptions.NoMessageBox);
                                }

                                // If you still don't have any luck, we give up
                                if (foundPos == -1)
                                {
                                    return;
                                }
                                // Selects the match over the length of the trimmed search text and
                                // tints it light blue. GetTransText and field navigation later
                                // reset that tint to white.
                                textControl1.Selection.Start = foundPos;
                                textControl1.Selection.Length = searchText.Trim().Length;
                                textControl1.Selection.TextBackColor = Color.LightBlue;

                                // Trigger an autosave when the text of the doc changes
                                bTxChanged = true;
                                doAutoSave = true;
                            });
                        }
                        else if (!message.Data.TextDone || voiceText.Trim() != string.Empty)
                        {
                            // Update audioInterval
                            if (message.Data.Markers.Count > 0)
                            {
                                // The chunk counts as a continuation when its first marker starts
                                // exactly where the previous chunk's audio ended. For example, a
                                // last marker at 1200 with length 300 gives an audioInterval of
                                // 1500, and a next chunk starting at 1500 sets isSamePacket. The >
                                // 0 test means the first chunk never counts as a continuation.
                                isSamePacket = audioInterval > 0 && message.Data.Markers[0].AudioStart == audioInterval;
                                audioInterval = message.Data.Markers[message.Data.Markers.Count - 1].AudioStart + message.Data.Markers[message.Data.Markers.Count - 1].AudioLength;
                            }

                            // If the last chunk was a macro command, merge it back into this chunk
                            if (!string.IsNullOrEmpty(voiceCommandHoldover))
                            {
                                // A command word held back from the previous chunk is put in front
                                // of this one with a single space, so a command split across two
                                // chunks can be matched whole.
                                voiceText = voiceCommandHoldover + " " + voiceText.TrimStart();
                                voiceCommandHoldover = null;
                            }

                            // If the chunk ends in a command, save off that command and remove it out of the chunk
                            string prefix = voicePrefixes.FirstOrDefault(p => voiceText.TrimEnd().ToLower().EndsWith(p));
                            if (!string.IsNullOrEmpty(prefix) && voiceText.Trim().ToLower() != prefix)
                            {
                                voiceCommandHoldover = prefix;

                                // The prefix length is cut from the end of the trimmed original
                                // text. For example, if "next" were a prefix, "patient is stable
                                // next" would become "patient is stable " and "next" would wait
                                // for the following chunk.
                                voiceText = voiceText.TrimEnd();
                                voiceText = voiceText.Substring(0, voiceText.Length - prefix.Length);
                            }

                            // Split the text based on if it contains any macro commands (e.g., "bold that", "select <text>", etc.), necessary because the filter doesn't seem to provide spaces
                            string[] splitText = voiceCommandsRegex.Split(voiceText);
                            // Set once any command has appeared in this chunk. From then on, the
                            // text pieces that follow lose the same-packet treatment.
                            bool isVoiceCommand = false;

                            foreach (string text in splitText)
                            {
                                // Single spaces between split pieces are dropped and are not
                                // inserted as text.
                                if (text == " ")
                                {
                                    continue;
                                }

                                // Commands are matched in lower case against voiceCommands and run
                                // through BindVoiceCommands with no macro item.
                                if (voiceCommands.Contains(text.ToLower()))
                                {
                                    isVoiceCommand = true;
                                    BindVoiceCommands(text.ToLower(), null);
                                }
                                else
                                {
                                    if (isVoiceCommand)
                                    {
                                        // Text that follows a command in the same chunk gets
                                        // auto-spacing and capitalisation again in GetTransText.
                                        isSamePacket = false;
                                    }

                                    // GetTransText and BindVoiceCommands both queue work with
                                    // BeginInvoke from this thread, so the commands and text reach
                                    // the document in the order they were spoken.
                                    GetTransText(text);
                                }
                            }
                        }
                    }
                    else if (message.Data.Kind == "HYPOTHESISTEXT")
                    {
                        // Hypothesis Text triggered to simulate that we're still receiving stable text
                        string hypoText = message.Data.SubstitutedText;

                        // The hypothesis shows only while recording is live, which is when
                        // picRecord.Tag is "Pause". It also needs the setting on and non-empty
                        // text.
                        if (userSettings.ShowHypothesis && !string.IsNullOrEmpty(hypoText) && picRecord.Tag.ToString() == "Pause")
                        {
                            SendBoundaryRequestToServer();
                            GetHypoTransText(hypoText);
                        }

                        // The normalized hypothesis is compared with the last one seen, so an
                        // unchanged hypothesis does not repeat the macro lookup.
                        hypoText = TemplateListItem.NormalizeMacroKeyword(hypoText);

                        if (!string.IsNullOrEmpty(hypoText) && hypoText != voiceCommand)
                        {
                            voiceCommand = hypoText;
                            // The first macro whose keyword ends the hypothesis wins.
                            // lastMacroKeyword blocks that same macro from loading again until
                            // GetTransText or the MacroDelayInterval timer clears it.
                            TemplateListItem item = api.macroList.Find(x => voiceCommand.EndsWith(x.MacroKeyword));
                            if (item != null && item.Name != lastMacroKeyword)
                            {
                                BindVoiceCommands(string.Empty, item);
                            }
                        }
                    }

                    // A finished stream is only logged. Nothing is reset here.
                    if (message.Data.TextDone)
                    {
                        logger.LogInformation("Received Text Done.");
                    }
                }
                else if ("STARTDICTATION" == method)
                {
                    // A reply to the start request that carries an error is reported to the user.
                    // A reply without an error is ignored.
                    if (message.Error != null)
                    {
                        logger.LogWarning("STARTDICTATION not accepted: {Result}", message.Error.Reason);
                        this.ShowMessageBox("There was an issue when beginning dictation. " + message.Error.Reason);
                    }
                }
                else if (message?.Error != null)
                {
                    // Errors on any other method are shown with both their reason and their
                    // message.
                    this.ShowMessageBox("Received error from server. Reason: " + message.Error.Reason + ", Message: " + message.Error.Message);
                }
            }
        }

        /// <summary>
        /// Signature used to re-enter GetTransText on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void GetTransTextDelegate(string content);

        /// <summary>
        /// Inserts one chunk of text at the current selection. It first marshals onto the UI
        /// thread, optionally snaps the selection to whole words, and applies auto-space and
        /// capitalisation. Then it writes the text, marks the document dirty, and records the chunk
        /// for "bold that" and "scratch that".
        /// </summary>
        private void GetTransText(string content)
        {
            if (textControl1.InvokeRequired)
            {
                // BeginInvoke returns at once. The real insertion happens later when the UI thread
                // runs this same method again.
                textControl1.BeginInvoke(new GetTransTextDelegate(GetTransText), new object[] { content });
            }
            else
            {
                logger.LogDebug("GetTransText({Content})", content);

                if (userSettings.ReplaceEntireWord)
                {
                    try
                    {
                        logger.LogDebug("SnapSelectionToWord()");
                        // A failed snap is logged, and insertion goes on with the selection as it
                        // was.
                        textControl1.SnapSelectionToWord();
                    }
                    catch (Exception ex)
                    {
                        logger.LogWarning(ex, "Exception when running SnapSelectionToWord()");
                    }
                }

                try
                {
                    // When text is selected and the content is empty, the method returns before
                    // writing anything, so the selected text is kept.
                    if (textControl1.Selection.Length > 0)
                    {
                        // If the content is empty, unselect the text
                        if (string.IsNullOrEmpty(content))
                        {
                            return;
                        }

                        // Get the current selection
                        int length = textControl1.Selection.Text.Length;
                        // Resets any highlight left on the selection before it is replaced.
                        textControl1.Selection.TextBackColor = Color.White;
                    }

                    // Autospace and cap
                    if (!string.IsNullOrWhiteSpace(content) && !isSamePacket)
                    {
                        // Skipped for whitespace-only content and for continuation chunks, which
                        // are inserted as received. AutoSpaceAndCap gets the document characters
                        // and the selection's start and end. For example, a selection starting at
                        // 40 with length 5 passes 40 and 45.
                        content = TrimWhitespace(content);
                        logger.LogDebug("AutoSpaceAndCap(start: {Start}, end: {End})", textControl1.Selection.Start, textControl1.Selection.Start + textControl1.Selection.Length);
                        content = AutoSpaceCap.AutoSpaceAndCap(content, textControl1.TextChars, textControl1.Selection.Start, textControl1.Selection.Start + textControl1.Selection.Length);
                    }
                }
                catch (Exception ex)
                {
                    // If this block fails, the error is logged and the content is still inserted
                    // in whatever state it reached.
                    logger.LogError(ex, "Unable to GetTransText");
                }

                try
                {
                    // When the selection is a bracketed field, only its inside is replaced. For
                    // example, "[name]" at start 10 with length 6 becomes start 11 with length 4,
                    // so the brackets stay.
                    if (userSettings.KeepDelimiters && textControl1.Selection.Text.TrimStart().StartsWith("[") && textControl1.Selection.Text.TrimEnd().EndsWith("]"))
                    {
                        logger.LogDebug("Adjusting for KeepDelimiters");
                        textControl1.Selection.Start += 1; // Move selection start by 1
                        textControl1.Selection.Length -= 2; // Adjust selection length to exclude the brackets
                    }

                    // Selections with no word characters, such as empty, spaces, punctuation or
                    // "[]", take a plain Text assignment. Any selection containing a word
                    // character is replaced through Load as plain text.
                    Regex wordTest = new Regex(@"^[^\w]*$"); // Regex pattern to match strings that contain only non-word characters and whitespace
                    if (wordTest.IsMatch(textControl1.Selection.Text))
                    {
                        logger.LogDebug("Inserting content with assignment");

                        // Insert raw text into the control
                        textControl1.Selection.Text = content;
                    }
                    else
                    {
                        logger.LogDebug("Inserting content with Load()");

                        // Insert raw text into the control
                        textControl1.Selection.Load(content, StringStreamType.PlainText);
                    }

                    // Reset current list numbering if content contains new line
                    if (content?.Contains("\n") is true &&
                        textControl1.Selection.ListFormat.Type == ListType.Numbered &&
                        textControl1.Selection.ListFormat.RestartNumbering)
                    {
                        textControl1.Selection.ListFormat.RestartNumbering = false;
                    }

                    // Trigger an autosave when the text of the doc changes
                    bTxChanged = true;
                    // These flags mark the document as changed and due for autosave. They are set
                    // even when the content was empty.
                    doAutoSave = true;

                    // should be able to leave setFocus and hide in the other place they are
                    textControl1.Focus();
                    // Hides the hypothesis tooltip now that stable text has landed.
                    m_ttip.Hide();
                    // Whitespace-only content returns here, so lastSpokenContent and stableChunks
                    // keep the last real chunk.
                    if (string.IsNullOrWhiteSpace(content))
                    {
                        return;
                    }

                    // lastSpokenContent is the target of "bold that" or "underline that" when
                    // nothing is selected. Clearing lastMacroKeyword lets a macro fire again after
                    // new text.
                    lastSpokenContent = content;
                    lastMacroKeyword = string.Empty;

                    // Keeps at most the 10 newest chunks. The 11th add drops the oldest, and
                    // "scratch that" pops from the end.
                    stableChunks.Add(content);
                    if (stableChunks.Count > 10)
                    {
                        stableChunks.RemoveAt(0);
                    }

                    logger.LogDebug("End of GetTransText");
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Unable to GetTransText");
                }
            }
        }

        /// <summary>
        /// Signature used to re-enter GetHypoTransText on the UI thread.
        /// </summary>
        private delegate void GetHypoTransTextDelegate(string content);

        /// <summary>
        /// Shows the current hypothesis in the tooltip, either at a fixed point or near the caret.
        /// It only displays text and never touches the document.
        /// </summary>
        private void GetHypoTransText(string content)
        {
            logger.LogDebug("GetHypoTransText({Content})", content);
            try
            {
                // Check if invoking is required
                if (textControl1.InvokeRequired)
                {
                    textControl1.BeginInvoke(new GetHypoTransTextDelegate(GetHypoTransText), new object[] { content });
                    return;
                }

                // Breaks the text into pieces of up to 100 characters that end at whitespace or at
                // the end of the text, then keeps the last two. For example, a 250-character
                // hypothesis gives three pieces, and only the last two are shown, one per line.
                List<string> lines = Regex.Matches(content, @"(\b.{1,100})(?:\s+|$)")
                    .Cast<Match>()
                    .Select(p => p.Groups[1].Value)
                    .Reverse()
                    .Take(2)
                    .Reverse()
                    .ToList();
                content = string.Join("\n", lines);

                m_ttip.strTitle = "Hypothesis";
                m_ttip.icon = ToolTipIcon.Info;
                m_ttip.strText = content;
                Point location = new Point(70, 50);

                // With pinning on, the tooltip always appears at (70, 50). Otherwise it follows
                // the caret.
                if (userSettings.PinHypothesis)
                {
                    // Show the tooltip at the specified location
                    m_ttip.Show(location, true);
                }
                else
                {
                    // Get the current caret position in the TextControl
                    Graphics graphics = textControl1.CreateGraphics();
                    // 1440 twips per inch divided by the DPI gives twips per pixel, which is 15 at
                    // 96 DPI. The caret location is divided by this value, so it is treated as
                    // twips. The cast truncates, so 120 DPI gives 12.
                    int twipsPerPixel = (int)(1440 / graphics.DpiX); // (Twips/100) / device DPI = device independent units
                    graphics.Dispose();
                    // When the form is wider than the control's preferred width, half the
                    // difference is added. For example, a form of 1200 and a preferred width of
                    // 1000 add 100.
                    int offsetBecauseWeCantResizeTextArea = this.Width > textControl1.PreferredSize.Width ? (this.Width - textControl1.PreferredSize.Width) / 2 : 0;
                    // For example, a caret X of 3000 twips at 96 DPI gives 200 pixels. Adding the
                    // 100 offset from above and the fixed 100 puts the tooltip at X = 400.
                    int deviceIndependentUnitX = (textControl1.InputPosition.Location.X / twipsPerPixel) + offsetBecauseWeCantResizeTextArea + 100;
                    int deviceIndependentUnitY = (textControl1.InputPosition.Location.Y / twipsPerPixel) + 20;
                    location = new Point(deviceIndependentUnitX, deviceIndependentUnitY);

                    // Show the tooltip at the caret location
                    m_ttip.Show(location, true);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetHypoTransText");
            }
        }

        /// <summary>
        /// Signature used to re-enter BindVoiceCommands on the UI thread with both arguments.
        /// </summary>
        private delegate void BindVoiceCommandsDelegate(string content, TemplateListItem item);

        /// <summary>
        /// Runs either a macro, when item is not null, or a spoken command named by content, on the
        /// UI thread. Command names must arrive in lower case. Unknown names do nothing beyond
        /// resetting the highlight.
        /// </summary>
        private void BindVoiceCommands(string content, TemplateListItem item)
        {
            if (textControl1.InvokeRequired)
            {
                textControl1.BeginInvoke(new BindVoiceCommandsDelegate(BindVoiceCommands), new object[] { content, item });
            }
            else
            {
                logger.LogDebug("BindVoiceCommands({Content}, {Item})", content, item?.Name);
                if (item != null)
                {
                    // Prevent this macro from loading multiple times
                    lastMacroKeyword = item.Name;

                    // The name is stored first so that hypotheses arriving during the load do not
                    // trigger the same macro again.
                    LoadNormalTemplate(item);

                    // Hide the hypothesis
                    m_ttip.Hide();

                    // Allow a delay before we reset the currently loaded macro
                    Task.Delay(Options.MacroDelayInterval).ContinueWith(task =>
                    {
                        // This runs on a thread-pool thread after the macro delay, and it
                        // re-enables the macro even if no text was dictated in between.
                        lastMacroKeyword = string.Empty;
                    });
                }
                else
                {
                    // Resets any highlight on the selection before the command acts.
                    if (textControl1.Selection.Length > 0)
                    {
                        textControl1.Selection.TextBackColor = Color.White;
                    }

                    if (content == "next field")
                    {
                        ToggleNextField();
                    }
                    else if (content == "previous field")
                    {
                        TogglePreviousField();
                    }
                    else if ((content == "bold that" || content == "underline that") && textControl1.Selection.Length > 0)
                    {
                        // The formatting is applied to a copy of the selected range, and that copy
                        // is then assigned back to the control.
                        var selMemory = new Selection(textControl1.Selection.Start, textControl1.Selection.Length);
                        SetTextSelection(content, selMemory);
                        textControl1.Selection = selMemory;
                    }
                    else if ((content == "bold that" || content == "underline that") && textControl1.Selection.Length == 0)
                    {
                        // With nothing selected, this searches from the document start with case
                        // matching. The first occurrence of the last inserted chunk is formatted,
                        // not the latest one.
                        var foundPosition = textControl1.Find(lastSpokenContent, 0, FindOptions.MatchCase);
                        if (foundPosition != -1)
                        {
                            // The range is given the same text before formatting, and the result
                            // is assigned as the control's selection.
                            var selMemory = new Selection(foundPosition, lastSpokenContent.Length);
                            selMemory.Text = lastSpokenContent;
                            SetTextSelection(content, selMemory);
                            textControl1.Selection = selMemory;
                        }
                    }
                    else if (content == "undo")
                    {
                        textControl1.Undo();
                    }
                    else if (content == "scratch that" || content == "delete that")
                    {
                        // If there is something selected, attempt to replace it first
                        if (textControl1.Selection.Length > 0)
                        {
                            // Get the start and end positions of the selection
                            int selectionStart = textControl1.Selection.Start;
                            // The end is the first position after the selection, for example 20 +
                            // 5 = 25.
                            int selectionLength = textControl1.Selection.Length;
                            // Find returns selectionEnd only when a space sits right after the
                            // selection, and that space is then deleted too. In the example, a
                            // space at 25 turns the deletion into 6 characters from 20.
                            int selectionEnd = selectionStart + selectionLength;

                            // Search for the next occurring space after the selection (none may follow)
                            int nextSpace = textControl1.Find(" ", selectionEnd, FindOptions.MatchCase | FindOptions.NoMessageBox);

                            // Check if the selection is followed by a space
                            bool deleteTrailingSpace = selectionEnd == nextSpace;

                            // Adjust the selection length based on whether the character after the selection is a space
                            int newSelectionLength = deleteTrailingSpace ? selectionLength + 1 : selectionLength;

                            // Create a new selection based on the found string
                            Selection selection = new Selection(selectionStart, newSelectionLength);
                            // SetTextSelection's default case clears the text, so "scratch that"
                            // and "delete that" delete the range.
                            SetTextSelection(content, selection);
                            textControl1.Selection = selection;
                        }
                        else
                        {
                            // Gets the start position of the first occurrence of an string in the document.
                            int searchPosition = 0;
                            int foundPosition = -1;
                            int lastFoundPosition = -1;

                            // Get the last spoken chunk from our array, if available
                            string matchText = lastSpokenContent;
                            // The newest recorded chunk is removed from the history as it is used,
                            // so repeated "scratch that" commands work back through earlier
                            // chunks. lastSpokenContent is only used once the history is empty.
                            if (stableChunks.Count > 0)
                            {
                                matchText = stableChunks[stableChunks.Count - 1];
                                stableChunks.RemoveAt(stableChunks.Count - 1);
                            }

                            // Search for the last stable chunk again
                            if (matchText.Length > 0)
                            {
                                // The loop runs Find until it fails and keeps the previous hit, so
                                // the last occurrence in the document is the one deleted; that
                                // final miss shows no message.
                                do
                                {
                                    lastFoundPosition = foundPosition;
                                    foundPosition = textControl1.Find(matchText, searchPosition, FindOptions.MatchCase | FindOptions.NoMessageBox);
                                    // Each search restarts one past the last hit. For example,
                                    // hits at 12 and 80 and then a miss leave lastFoundPosition at
                                    // 80.
                                    searchPosition = foundPosition + 1;
                                }
                                while (foundPosition >= 0);
                            }

                            // Select the chunk and delete it
                            if (lastFoundPosition != -1)
                            {
                                // Removes exactly the chunk's length at the last occurrence.
                                var selMemory = new Selection(lastFoundPosition, matchText.Length);
                                selMemory.Text = string.Empty;
                                textControl1.Selection = selMemory;

                                // Delete the space before the text we just removed
                                textControl1.Select(lastFoundPosition, 2);
                                // The two characters now at the deletion point are checked. A
                                // single space is removed only when both are whitespace and the
                                // first one is a space.
                                if (textControl1.Selection.Text.StartsWith(" ") && string.IsNullOrWhiteSpace(textControl1.Selection.Text))
                                {
                                    selMemory = new Selection(lastFoundPosition, 1);
                                    selMemory.Text = string.Empty;
                                    textControl1.Selection = selMemory;
                                }

                                // Select nothing so it puts the cursor back at the spot where we just deleted
                                textControl1.Select(lastFoundPosition, 0);
                            }
                        }

                        // Trigger an autosave when the text of the doc changes
                        bTxChanged = true;
                        // Both branches mark the document changed and due for autosave, even when
                        // no match was found.
                        doAutoSave = true;
                    }
                }
            }
        }
        /**
         * Jump to the next field
         **/
        private void ToggleNextField()
        {
            // Fields are spans from "[" to the next "]". If either bracket is missing anywhere in
            // the text, nothing is selected.
            logger.LogDebug("ToggleNextField()");
            if (!textControl1.Text.Contains("[") || !textControl1.Text.Contains("]"))
            {
                return;
            }

            // Searches forward from the caret. On a miss, the caret is reset to 0 and the search
            // repeats from the start, which wraps to the first field.
            int foundStart = textControl1.Find("[", textControl1.InputPosition.TextPosition, FindOptions.MatchCase | FindOptions.NoMessageBox);
            if (foundStart == -1)
            {
                textControl1.InputPosition = new InputPosition(0);
                foundStart = textControl1.Find("[", 0, FindOptions.MatchCase | FindOptions.NoMessageBox);
            }

            int foundEnd = textControl1.Find("]", foundStart, FindOptions.MatchCase | FindOptions.NoMessageBox);
            if (foundStart > -1 && foundEnd > -1)
            {
                textControl1.Selection.Start = foundStart;
                // Both brackets are included. For example, "[" at 30 and "]" at 35 give start 30
                // and length 6.
                textControl1.Selection.Length = (foundEnd - foundStart) + 1;
                textControl1.Selection.TextBackColor = System.Drawing.Color.White;
            }
        }

        /**
         * Jump to the previous field
         **/
        private void TogglePreviousField()
        {
            // Selects the field before the current selection, wrapping from the end of the text
            // when none is found before the selection.
            logger.LogDebug("TogglePreviousField()");
            if (!textControl1.Text.Contains("[") || !textControl1.Text.Contains("]"))
            {
                return;
            }

            // The reverse search starts one before the selection, so the field that begins at the
            // selection is skipped. For example, with a field selected at 30 the search starts at
            // 29 and finds an earlier "[" such as one at 10.
            int foundStart = textControl1.Find("[", textControl1.Selection.Start - 1, FindOptions.MatchCase | FindOptions.NoMessageBox | FindOptions.Reverse);
            if (foundStart == -1)
            {
                foundStart = textControl1.Find("[", textControl1.Text.Length, FindOptions.MatchCase | FindOptions.NoMessageBox | FindOptions.Reverse);
            }

            // The closing bracket is found forward from the chosen "[", and the selection covers
            // both brackets, as in ToggleNextField.
            int foundEnd = textControl1.Find("]", foundStart, FindOptions.MatchCase | FindOptions.NoMessageBox);
            if (foundStart > -1 && foundEnd > -1)
            {
                textControl1.Selection.Start = foundStart;
                textControl1.Selection.Length = (foundEnd - foundStart) + 1;
                textControl1.Selection.TextBackColor = System.Drawing.Color.White;
            }
        }

        /**
         * Attempt to find the spoken text and make that selection formatted
         **/
        private void SetTextSelection(string content, Selection selection)
        {
            // "bold that" sets bold and "underline that" sets underline on the range. Every other
            // command name clears the range's text, which is how the delete commands remove text.
            logger.LogDebug("SetTextSelection({Content}, {Selection})", content, selection?.Text);
            switch (content)
            {
                case "bold that":
                    selection.Bold = true;
                    break;
                case "underline that":
                    selection.Underline = FontUnderlineStyle.Normal | FontUnderlineStyle.Underline;
                    break;
                default:
                    selection.Text = "";
                    break;
            }
        }

        private void _webSocket_OnError(object sender, ErrorEventArgs e)
        {
            // Socket errors are only logged. Cleanup is left to OnClose.
            logger.LogError(e.Exception, "WebSocket Exception: {Message}", e.Message);
        }

        /**
         * When the websocket has been closed.
         **/
        private void _webSocket_OnClose(object sender, CloseEventArgs e)
        {
            // Clearing the socket makes PauseStop skip sending. Setting the connect signal ends
            // ToggleMicEvent's wait early, and because _connectionResult is still not "connected",
            // a failed connect takes the failure path.
            _webSocket = null;
            _signalConnected.Set();
            logger.LogInformation("nVoq - Web socket closed: {Code} {Reason}", e.Code, e.Reason);
            // timeoutExists is set when a session starts, so a close during a session goes through
            // StopEvent.
            if (timeoutExists)
            {
                StopEvent();
            }
        }

        private void AwaitSignal(AutoResetEvent signal)
        {
            // WaitOne returns false when TimeoutMillis passes without a Set. The calling thread
            // blocks until then, which is the UI thread when the call comes from picRecord_Click.
            _timedOut = !signal.WaitOne(TimeoutMillis);
        }

        private void picRecord_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from starting, pausing or stopping is logged and shown in a
                // message box instead of propagating.
                ToggleMicEvent();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to picRecord_Click");
                this.ShowMessageBox(ex.Message);
            }
        }

        private void ResetAudioSource()
        {
            // Prepares the fields for a new session. Fresh AutoResetEvents keep a Set from an
            // earlier session from releasing this session's waits. The nulled _waveSource makes a
            // stop event from an old source fail the sender check in _waveSource_RecordingStopped.
            logger.LogDebug("ResetAudioSource()");
            _timedOut = false;
            _connectionResult = "";
            _pos = 0;
            _isFull = false;
            isDictationStarted = false;
            _waveSource = null;
            _signalConnected = new AutoResetEvent(initialState: false);
            _signalRecordingStopped = new AutoResetEvent(initialState: false);
        }

        /**
        * This listens for a manual button press and tries to process it. Can't distinguish between click and push releases.
        **/
        private void ToggleMicEvent()
        {
            logger.LogDebug("ToggleMicEvent()");
            // Cancels any pending pause delay or pause timeout first, whichever action follows.
            tokenSource.Cancel();

            // The Tag drives the state. Empty or "Start" begins a session, "Stop" ends it, and
            // "Pause" means recording is live, in which case the label decides between pause and
            // resume.
            string action = picRecord.Tag.ToString();
            if (action == string.Empty || action == "Start")
            {
                logger.LogInformation("nVoq - Recording initiated");
                ResetAudioSource();
                StartAudio();
                this.RunOnUiThread(() =>
                {
                    // The Tag is set to "Pause" here before the connection outcome is known.
                    picRecord.Tag = "Pause";
                });
                timeoutExists = true;

                // A new socket is created for each session. Its handlers are attached before
                // ConnectAsync so that OnOpen or OnClose can release the wait below.
                _webSocket = new WebSocket(nVoqServiceUrl);
                _webSocket.OnClose += _webSocket_OnClose;
                _webSocket.OnError += _webSocket_OnError;
                _webSocket.OnMessage += _webSocket_OnMessage;
                _webSocket.OnOpen += _webSocket_OnOpen;
                // Limits the connection to TLS 1.2 and TLS 1.3.
                _webSocket.SslConfiguration.EnabledSslProtocols = System.Security.Authentication.SslProtocols.Tls12 | System.Security.Authentication.SslProtocols.Tls13;
                _webSocket.ConnectAsync();
                AwaitSignal(_signalConnected);

                // On a timeout or a close, _connectionResult keeps the empty value set by
                // ResetAudioSource, so the message shows no reason and the audio is stopped.
                if (_connectionResult != "connected")
                {
                    logger.LogWarning("WebSocket failed to connect: {Result}", _connectionResult);
                    this.ShowMessageBox("Connection failed: " + _connectionResult);
                    StopAudio();
                    return;
                }

                // Audio will be sent during OnWaveDataAvailable
                SendStartDictationMessage();
                return;
            }

            if (action == "Stop")
            {
                StopAudio();
                return;
            }

            if (action == "Pause")
            {
                // "Pausing..." and "Paused..." both contain "Paus", so a click during the pause
                // delay resumes recording. The Cancel above has already stopped the pending
                // PauseStop.
                string status = lblRecordStatus.Text;
                if (status.Contains("Paus"))
                {
                    logger.LogInformation("nVoq - Recording started again");
                    // The handler is removed before it is added, so it is attached exactly once.
                    // Removing a handler that is not attached has no effect.
                    _waveSource.DataAvailable -= _waveSource_DataAvailable;
                    _waveSource.DataAvailable += _waveSource_DataAvailable;
                    lblRecordStatus.SetText("Recording...");
                    Microphone.SetStatus(MicrophoneStatus.Recording);
                    return;
                }

                if (status.Contains("Recording"))
                {
                    // Starts the same cancellable pause countdown that a hold-to-record button
                    // release starts.
                    logger.LogInformation("Pausing - Beginning pause delay");
                    lblRecordStatus.SetText("Pausing...");

                    tokenSource = new CancellationTokenSource();
                    CancellationToken token = tokenSource.Token;
                    Task.Delay(Options.PauseDelayInterval, token).ContinueWith(t1 =>
                    {
                        PauseStop(token);
                    }, token);
                    return;
                }
            }
        }

        /// <summary>
        /// Puts a live session into the paused state. It stops feeding audio, sends padding silence
        /// and a boundary request, flushes any held-back command word as text, and arms the stop
        /// timeout.
        /// </summary>
        private void PauseStop(CancellationToken cancellationToken)
        {
            // Returns at once if the pause was cancelled, for example by a resume click, after the
            // delay fired.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            logger.LogDebug("PauseStop()");
            // Audio is only sent when both the source and the socket exist. OnClose sets the
            // socket to null.
            if (_waveSource != null && _webSocket != null)
            {
                // Stop receiving audio and pad with silence
                _waveSource.DataAvailable -= _waveSource_DataAvailable;

                // The division is integer division. For example, 16-bit mono audio at 16 kHz is
                // 32000 bytes per second, which gives 32 bytes per ms, and a 500 ms interval gives
                // 16000 zero-filled bytes.
                int bytesPerMs = _waveSource.WaveFormat.AverageBytesPerSecond / 1000;
                byte[] bytes = new byte[Options.SilencePacketInterval * bytesPerMs];
                // The byte counter includes this padding.
                audioBytesSent += bytes.Length;

                _webSocket.SendAsync(bytes, completed =>
                {
                    if (completed)
                    {
                        // Send boundary request to process the pause in text
                        SendBoundaryRequestToServer();
                    }
                });
            }

            // Check if the final chunk of the text was a macro command and insert it
            if (!string.IsNullOrEmpty(voiceCommandHoldover))
            {
                // No later chunk will arrive to merge with the held-back word, so it is inserted
                // as plain text rather than run as a command.
                string voiceCommand = voiceCommandHoldover;
                voiceCommandHoldover = null;
                GetTransText(voiceCommand);
            }

            lblRecordStatus.SetText("Paused...");
            Microphone.SetStatus(MicrophoneStatus.Paused);

            // A fresh source holds the stop timeout, so the Cancel in ToggleMicEvent can abort it.
            // A positive PauseRecordingTimeout is in seconds, converted to ms. Zero or less calls
            // StopTimeout right away with no token.
            tokenSource = new CancellationTokenSource();
            if (Options.PauseRecordingTimeout > 0)
            {
                CancellationToken token = tokenSource.Token;
                Task.Delay(Options.PauseRecordingTimeout * 1000, token).ContinueWith(t =>
                {
                    StopTimeout(token);
                }, token);
            }
            else
            {
                StopTimeout(null);
            }
        }
    }
}
