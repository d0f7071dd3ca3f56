/*
 * Connects the form's report editor, textControl1, to two speech systems: Dragon through its SDK
 * controls and Fluency Direct through FDLink. Dragon loads on a background worker: DragonBW_DoWork
 * loads the user and registers the engine, dictation control, voice-command menu and mic button,
 * and DragonBW_RunWorkerCompleted reports the outcome on the form. After that, the dictation
 * control reads the editor in GetChanges and writes engine edits back in MakeChanges. Recognized
 * menu phrases go to VCmd_CommandRecognize, which inserts macros or jumps to bracketed fields.
 * StartFD retries starting Fluency Direct and then InitFD logs in and points dictation at the
 * form; ReleaseDragonSDKObjects either unregisters the Dragon objects or quits natspeak.
 */
using AxDNSTools;
using AxLordeTro;
using DNSTools;
using FDLink;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using VALDATOR.ExaTrans.WinApp.Models;
using VALDATOR.ExaTrans.WinApp.MModalWin32;
using Microsoft.Extensions.Logging;
using Nuance.SpeechAnywhere;
using Nuance.SpeechAnywhere.MedRad;
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Windows.Forms;
using System.Xml.XPath;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {
        /// <summary>
        /// Runs as the DragonBW worker. Every path that returns normally sets e.Result to a status
        /// string. An exception outside the two inner try blocks is logged and rethrown, so it
        /// reaches DragonBW_RunWorkerCompleted as e.Error instead.
        /// </summary>
        private void DragonBW_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            logger.LogDebug("DragonBW_DoWork()");
            try
            {
                // The argument list is ordered: form handle, text control handle, Dragon user
                // name, as built in LoadDragon.
                ArrayList oParms = (ArrayList)e.Argument;
                string loadUserName = Convert.ToString(oParms[2]);

                // load dragon User
                if (LoadUser(loadUserName))
                {
                    // Both compatibility modules are tied to the form's handle (oParms[0]), and
                    // both are set before LoadCompatibilityModules loads them.
                    axDgnEngineControl1.set_CompatibilityModule(DgnCompatibilityModuleConstants.DGN_CM_LSNORMAL, Convert.ToInt32(oParms[0]), false); //VMC-4307

                    axDgnEngineControl1.set_CompatibilityModule(DgnCompatibilityModuleConstants.DGN_CM_ADDWORD, Convert.ToInt32(oParms[0]), false); //VMC-4307
                    axDgnEngineControl1.LoadCompatibilityModules();
                    axDgnEngineControl1.set_Option(DgnEngineOptionConstants.DGN_OPT_DYNSPEAKERCLOSE, false); //VMC-4307

                    // VMC-6375
                    if (Options.PowerMicNextVarV11)
                    {
                        axDgnEngineControl1.set_Option(DgnEngineOptionConstants.DGNSDK_PMDEFAULTBUTTON, DgnPowerMicButtonConstants.DNS_PMBTN_NEXTVAR);
                        logger.LogInformation("setting power mic next var ");
                    }

                    // Registration is requested synchronously for the engine, the dictation
                    // control and the command object, with the engine registered first.
                    axDgnEngineControl1.Register(DgnRegisterConstants.DGN_REG_SYNCHRONOUS);
                    //VMC-4307
                    axDgnDictCustom1.Register(DgnRegisterConstants.DGN_REG_SYNCHRONOUS);
                    // A failure while building the voice-command menu is only logged. Dictation
                    // and the mic are still set up below, so the user loads without commands.
                    try
                    {
                        if (Options.OpalCommands)
                        {
                            VCmd.Register("", DgnRegisterConstants.DGN_REG_SYNCHRONOUS);
                            VCmd.CommandRecognize += new _DDgnVCmdEvents_CommandRecognizeEventHandler(VCmd_CommandRecognize);
                            // The menu ids match the cases in VCmd_CommandRecognize: 1 is ignored,
                            // 2 inserts the myCommands text looked up by the spoken phrase, and 3
                            // jumps to the next bracketed field.
                            VMenu = VCmd.MenuCreate("OpalTrans", "Main Window", DgnLanguageConstants.DGN_LANG_ENGLISH, "", (DNSTools.CREATEFLAGS)DgnCreateFlagConstants.DGN_CREATE_LARGE);
                            VMenu.Add(1, "Approve", "Opal Commands", "Skips approve button click simulation", null, DgnActionConstants.DGN_ACT_DELAY);
                            VMenu.Add(2, "macro MR cervical spine", "Opal Commands", "Skips approve button click simulation", null, DgnActionConstants.DGN_ACT_DELAY);
                            VMenu.Add(2, "macro DR cervical spine", "Opal Commands", "Skips approve button click simulation", null);
                            VMenu.Add(3, "next variable", "Opal Commands", "Skips approve button click simulation", null);
                            LoadMyCommandsXML();
                            if (myCommands.Count > 0)
                            {
                                // Each string that myCommands yields becomes a phrase with id 2,
                                // so saying that phrase later inserts its own entry from
                                // myCommands.
                                foreach (string commandType in myCommands)
                                {
                                    logger.LogDebug("Command added: {Command}", commandType);
                                    VMenu.Add(2, commandType, "Opal Commands", "Skips approve button click simulation", null, DgnActionConstants.DGN_ACT_DELAY);
                                }
                            }

                            VMenu.hWndMenu = 0; //parent window handle;
                            VMenu.Active = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Unable to DragonBW_DoWork");
                    }

                    // The editor handle is oParms[1], textControl1's handle. This binds dictation
                    // to that control, whose text is then exchanged in GetChanges and MakeChanges.
                    axDgnDictCustom1.HwndEditor = Convert.ToInt32(oParms[1]);
                    axDgnDictCustom1.Active = true;
                    axDgnDictCustom1.hWndActivate = 0;

                    // The LF terminator matches GetChanges, which turns each CRLF into LF before
                    // handing text to the engine. The terminator is set again when the worker
                    // completes and at each GetChanges.
                    axDgnDictCustom1.LineTerminator = "\n";
                    axDgnMicBtn1.Register();
                    axDgnMicBtn1.set_Option(DgnMicOptionConstants.DNS_MIC_AQUIRE_MICROPHONE, true);
                    // VMC-3559.
                    try
                    {
                        // A mic error returns before bDgnUserLoaded is set. The user then counts
                        // as not loaded, even though the engine and dictation are already
                        // registered.
                        if (Options.MicOn)
                        {
                            axDgnMicBtn1.MicState = DgnMicStateConstants.DNS_MIC_ON;
                            setLabelTextThreadSafe(lblDgnMicStatus, "Dragon Mic On");
                            logger.LogDebug("Mic On...");
                        }
                        else
                        {
                            axDgnMicBtn1.MicState = DgnMicStateConstants.DNS_MIC_OFF;
                            setLabelTextThreadSafe(lblDgnMicStatus, "Dragon Mic Off");
                        }
                    }
                    catch (Exception)
                    {
                        e.Result = "The speech engine was unable to turn on the microphone or audio input device";
                        return; // Stop Load User
                    }
                    bDgnUserLoaded = true;
                    e.Result = "Dragon User: " + loadUserName + " Successfully Loaded";
                }
                else
                {
                    e.Result = "Unable to Load Dragon User: " + loadUserName + " Please verify that user exists in Dragon.";
                }
            }
            catch (Exception ex)
            {
                // Passed on to the worker, so the completion handler shows it as e.Error.
                logger.LogError(ex, "Unable to DragonBW_DoWork");
                throw;
            }
        }

        /// <summary>
        /// Dispatches phrases from the "OpalTrans" menu on their id. Any exception, including one
        /// from a phrase with no myCommands entry, is logged and the command does nothing more.
        /// </summary>
        private void VCmd_CommandRecognize(object eventSender, _DDgnVCmdEvents_CommandRecognizeEvent eventArgs)
        {
            logger.LogDebug("DragonBW_DoWork()");
            try
            {
                logger.LogInformation("{Action}-{Command}", eventArgs.action, eventArgs.command);
                switch (eventArgs.iD)
                {
                    case 1: //Approve
                        logger.LogTrace("got approve cmd from dragon and ignored...:)");
                        break;

                    case 2: //macro
                        int tPosition = textControl1.InputPosition.TextPosition;
                        // The recognized phrase is the key into myCommands; the fixed "macro ...
                        // cervical spine" entries also carry id 2, and a phrase with no entry
                        // there throws at macroText.Length, before anything is inserted, and is logged below.
                        string macroText = myCommands[eventArgs.command];
                        logger.LogTrace("Content: {Content}", macroText);
                        logger.LogTrace("Input pos: {Position}", tPosition);
                        // An empty entry inserts nothing, not even the leading space, but the
                        // caret is still moved to the end below.
                        if (macroText.Length > 0)
                        {
                            // The space is loaded first so the macro stays apart from the text
                            // before the caret. A value containing "{\rtf" is loaded as RTF;
                            // anything else is loaded as plain text.
                            textControl1.Selection.Load(" ", StringStreamType.PlainText);
                            if (macroText.Contains("{\\rtf"))
                            {
                                textControl1.Selection.Load(macroText, StringStreamType.RichTextFormat);
                            }
                            else
                            {
                                textControl1.Selection.Load(macroText, StringStreamType.PlainText);
                            }
                            // The change and autosave flags are raised only when text was actually
                            // inserted.
                            bTxChanged = true;
                            doAutoSave = true;
                        }

                        // VMC-5954
                        textControl1.SelectAll();
                        // The whole text is selected so the current culture applies to all of it.
                        // The start is then set to the length of that text, the end of the
                        // document; for a 120-character report this puts it at 120.
                        textControl1.Selection.Culture = System.Globalization.CultureInfo.CurrentCulture;

                        textControl1.Selection.Start = textControl1.Selection.Text.Length;
                        textControl1.Focus();
                        break;
                    case 3: //nextVar
                        logger.LogTrace("next variable");
                        // VMC-4307
                        logger.LogTrace("sel-start: {Start}", textControl1.Selection.Start);
                        logger.LogTrace("tx-length: {Length}", textControl1.Text.Length);
                        logger.LogTrace("ip-tx-pos: {TextPosition}", textControl1.InputPosition.TextPosition);
                        // Any selection left from the previous jump gets a white back color before
                        // the next field is found.
                        if (textControl1.Selection.Length > 0)
                        {
                            textControl1.Selection.TextBackColor = Color.White;
                        }

                        // The "[" is searched from the caret and the "]" from that "[", so a "]"
                        // between the caret and the next field is not taken as its end. A miss is
                        // expected here and shows no message.
                        int fieldStart = textControl1.Find("[", textControl1.InputPosition.TextPosition, TXTextControl.FindOptions.MatchCase | TXTextControl.FindOptions.NoMessageBox);
                        int fieldEnd = textControl1.Find("]", Math.Max(fieldStart, textControl1.InputPosition.TextPosition), TXTextControl.FindOptions.MatchCase | TXTextControl.FindOptions.NoMessageBox);
                        logger.LogTrace("start: {Start} end: {End}", fieldStart, fieldEnd);
                        // If no "[" follows the caret, the caret is moved to 0 and both searches
                        // run again from the start, so jumps wrap around the document.
                        if (fieldStart == -1)
                        {
                            //VMC-5468 - Cursor Position validation
                            textControl1.InputPosition = new TXTextControl.InputPosition(0);
                            fieldStart = textControl1.Find("[", 0, TXTextControl.FindOptions.MatchCase | TXTextControl.FindOptions.NoMessageBox);
                            fieldEnd = textControl1.Find("]", Math.Max(fieldStart, 0), TXTextControl.FindOptions.MatchCase | TXTextControl.FindOptions.NoMessageBox);
                        }
                        // With no "[" anywhere, or no "]" after it, there is no field to select.
                        if (fieldStart > -1 && fieldEnd > -1)
                        {
                            // The selection covers both brackets. For "see [size] mm" with the
                            // caret at 0, "[" is at 4 and "]" at 9, so Length is 9 - 4 + 1 = 6 and
                            // "[size]" is selected.
                            textControl1.Selection.Start = fieldStart;
                            textControl1.Selection.Length = fieldEnd - fieldStart + 1;
                            textControl1.Selection.TextBackColor = System.Drawing.Color.White;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to DragonBW_DoWork");
            }
        }

        /// <summary>
        /// Runs when DragonBW finishes. The line terminator is set again, then either the worker's
        /// exception message is shown in a message box or its status string is put in lblStatus.
        /// </summary>
        private void DragonBW_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                axDgnDictCustom1.LineTerminator = "\n";
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to DragonBW_RunWorkerCompleted");
            }
            try
            {
                if (e.Error != null)
                {
                    this.ShowMessageBox(e.Error.Message);
                }
                else
                {
                    logger.LogInformation("Dragon BW Completed..");
                    // e.Result is set here, because DoWork assigns it on each path that ends
                    // without throwing.
                    setLabelTextThreadSafe(lblStatus, e.Result.ToString());
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to DragonBW_RunWorkerCompleted");
            }
        }

        /// <summary>
        /// With SaveDragonProfile set, the SDK objects are shut down in order: the dictation
        /// control and mic button are unregistered, the speaker is closed, then the engine is
        /// unregistered. Otherwise a running natspeak process is ended through QuitDragon without
        /// unregistering anything. Errors are only logged.
        /// </summary>
        private void ReleaseDragonSDKObjects()
        {
            logger.LogDebug("ReleaseDragonSDKObjects()");
            try
            {
                // VMC-5631 - Save profile from Dragon channel
                if (Options.SaveDragonProfile)
                {
                    //VMC-6354 - Natspeak Crashing
                    axDgnDictCustom1.UnRegister();
                    axDgnMicBtn1.UnRegister();
                    axDgnEngineControl1.SpeakerClose();
                    axDgnEngineControl1.UnRegister(false);
                    // A full collection and a wait for finalizers run before
                    // UnloadCompatibilityModules, so any finalizers still pending from the
                    // unregistered objects have finished before the modules are unloaded.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                    axDgnEngineControl1.UnloadCompatibilityModules();
                }
                else if (IsProcessOpen("natspeak"))
                {
                    QuitDragon();
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to ReleaseDragonSDKObjects");
            }
        }

        /// <summary>
        /// Called by the dictation control to read the editor. It always reports changes and sends
        /// the whole text rather than a changed range.
        /// </summary>
        private void axDgnDictCustom1_GetChanges(object sender, _DDgnDictCustomEvents_GetChangesEvent e)
        {
            logger.LogDebug("GetChanges()");
            try
            {
                axDgnDictCustom1.LineTerminator = "\n";
            }
            catch { }

            try
            {
                e.haveChanges = true;
                e.start = 0;
                // Start 0 with numChars -1 hands over the whole buffer; the visible range set
                // below likewise spans all of it.
                e.numChars = -1;

                // CRLF pairs collapse to LF to match LineTerminator, so "a\r\nb" is sent as the 3
                // characters "a\nb".
                e.text = textControl1.Text.Replace("\r\n", "\n");

                // With no selection, the caret position is sent as a zero-length selection;
                // otherwise the selection's start and length are sent.
                if (textControl1.Selection.Length == 0)
                {
                    e.selStart = textControl1.InputPosition.TextPosition;
                    e.selNumChars = 0;
                }
                else
                {
                    e.selStart = textControl1.Selection.Start;
                    e.selNumChars = textControl1.Selection.Length;
                }
                e.visibleStart = 0;
                e.visibleNumChars = textControl1.Text.Length;
                axDgnDictCustom1.ShowResultsBox = true;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetChanges");
            }
        }

        /// <summary>
        /// Applies an engine edit, e.text over e.start with length e.numChars, then makes
        /// e.selStart and e.selNumChars the new selection and refreshes the counts.
        /// </summary>
        private void axDgnDictCustom1_MakeChanges(object sender, _DDgnDictCustomEvents_MakeChangesEvent e)
        {
            logger.LogDebug("MakeChanges()");
            try
            {
                // Dictated changes are applied unless the control is in ReadAndSelect mode (an
                // approved or locked report); there the engine's edit is dropped.
                if (textControl1.EditMode != EditMode.ReadAndSelect)
                {
                    if (!textControl1.Focused) textControl1.Focus();


                    // The Selection object built here carries the engine's text, start and length.
                    // Assigning it to textControl1.Selection applies e.text to that range.
                    TXTextControl.Selection selection = new TXTextControl.Selection();
                    selection.Text = e.text;
                    selection.Start = e.start;
                    selection.Length = e.numChars;

                    // The current selection's back color is set to white before it is replaced, so
                    // a field highlighted by "next variable" loses its color.
                    textControl1.Selection.TextBackColor = Color.White;
                    textControl1.Selection = selection;

                    textControl1.Select(e.selStart, e.selNumChars);

                    CountCalc();

                    bTxChanged = true;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to MakeChanges");
            }
        }

        /// <summary>
        /// Once ipos has been set, the next vertical scroll calls ScrollToTextPosition for the
        /// caret a single time and clears ipos. Later scrolls only log the scroll location.
        /// </summary>
        private void textControl1_VScroll(object sender, EventArgs e)
        {
            try
            {
                logger.LogTrace("VScroll event - location X-{ScrollLocationX} Y-{ScrollLocationY}", textControl1.ScrollLocation.X, textControl1.ScrollLocation.Y);

                if (ipos != null)
                {
                    ScrollToTextPosition(textControl1.InputPosition.TextPosition);
                    ipos = null;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to VScroll");
            }
        }

        /// <summary>
        /// Computes a target point. For a position above 0 with text present, Y is the top of that
        /// character minus the height of the line before the caret's line; otherwise Y comes from
        /// the line indexed by Lines.Count.
        /// </summary>
        private void ScrollToTextPosition(int textPosition)
        {
            logger.LogDebug("ScrollToTextPosition({TextPosition})", textPosition);
            try
            {
                logger.LogDebug("ScrollToTextPosition-{TextPosition}", textPosition);
                Point p = textControl1.ScrollLocation;
                logger.LogDebug("current ScrollToTextPosition.......X-{ScrollLocationX} Y-{ScrollLocationY}", p.X, p.Y);
                if (textPosition > 0 && textControl1.TextChars.Count >= 1)
                {
                    logger.LogDebug("textControl1.TextChars[textPosition + 1].Bounds.Y --{BoundsY}", textControl1.TextChars[textPosition].Bounds.Y);
                    int tmpLine = textControl1.InputPosition.Line > 0 ? textControl1.InputPosition.Line - 1 : 0;
                    p = new Point(0, textControl1.TextChars[textPosition].Bounds.Y - textControl1.Lines[tmpLine].TextBounds.Height);
                }
                else
                {
                    p = new Point(0, textControl1.Lines[textControl1.Lines.Count].TextBounds.Y);
                }
                logger.LogDebug("next ScrollToTextPosition.......X-{ScrollLocationX} Y-{ScrollLocationY}", p.X, p.Y);

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to ScrollToTextPosition");
            }
        }

        /// <summary>
        /// Dragon counts as installed when that class ID's LocalServer32 key has a default value.
        /// bDgnInstalled is only ever set true here and is never cleared.
        /// </summary>
        public bool CheckDragonInstalled()
        {
            logger.LogDebug("CheckDragonInstalled()");
            // Registry.GetValue returns null when the key is missing and the "none" default when
            // the key has no default value; both cases mean not installed.
            object registryValue = Microsoft.Win32.Registry.GetValue("HKEY_CLASSES_ROOT\\CLSID\\{dd100002-6205-11cf-ae61-0000e8a28647}\\LocalServer32", "", "none");
            if (registryValue == null)
            {
                return false;
            }
            else
            {
                if (registryValue.ToString() == "none")
                {
                    return false;
                }
                else
                {
                    bDgnInstalled = true;
                    return true;
                }
            }
        }

        //STV-4796
        public void CountCalc()
        {
            // Words are split on spaces, tabs and line breaks; runs of them and empty text add none.
            WordCount = textControl1.Text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Count();
            CharCount = textControl1.TextChars.Count;
            setLabelTextThreadSafe(lblWordCount, "W - " + WordCount.ToString());
            setLabelTextThreadSafe(lblChCount, "Ch - " + CharCount.ToString());
        }

        /// <summary>
        /// Runs only when CheckDragonInstalled passes. Starting Fluency Direct is tried up to six
        /// times, with a 2-second sleep after each try, even a successful one, so the calling
        /// thread blocks for 2 to 12 seconds.
        /// </summary>
        private void StartFD()
        {
            logger.LogDebug("StartFD()");
            try
            {
                int iTryCnt = 0;
                if (CheckDragonInstalled())
                {
                    ArrayList oParms = new ArrayList();
                    oParms.Add(this.Handle.ToInt32());
                    oParms.Add(textControl1.Handle.ToInt32());
                    oParms.Add(userName);
                    logger.LogDebug("Start FD...");

                    FDLink.Application fd = new FDLink.Application();
                    do
                    {
                        _fdServer = fd.Start() as ApplicationServer;
                        Thread.Sleep(2000);
                        iTryCnt += 1;
                        logger.LogDebug("attempt-" + iTryCnt.ToString());
                    } while (_fdServer == null && iTryCnt < 6);
                    // A null server after the loop means all six attempts failed, so the error is
                    // shown and InitFD is skipped. Otherwise _startedFD is set and InitFD connects
                    // to the server.
                    if (_fdServer == null && iTryCnt > 5)
                    {
                        this.ShowMessageBox("Failed to start or connect to a running instance of FD.  Did you forget to install Fluency Direct?", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        _startedFD = true;
                        InitFD();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to StartFD");
            }
        }

        /// <summary>
        /// Needs the _fdServer that StartFD obtains. The user is logged in first, then the text
        /// control server and dictation control are fetched and the message window and FD text
        /// control are created. Dictation is targeted last, at this form and at textControl1 by
        /// name.
        /// </summary>
        private void InitFD()
        {
            logger.LogDebug("InitFD()");
            try
            {
                if (_fdServer == null)
                {
                    logger.LogWarning("FD Server null..");
                    return;
                }
                _loginManager = _fdServer.GetLoginManager() as LoginManager;
                LoginFDUser();
                _textControlServer = _fdServer.GetDictationControl().GetTextControlServer();
                _dicControl = _fdServer.GetDictationControl() as DictationControl;
                CreateMessageWindow();
                CreateFDTextControl();

                _dicControl.SetTargetWindow2(this.Handle.ToInt32(), textControl1.Name);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to InitFD");
            }
        }

        /// <summary>
        /// Creates the message-only window that Fluency Direct posts to. The window procedure is
        /// kept in a static field so the garbage collector cannot free it while Windows holds it.
        /// </summary>
        private void CreateMessageWindow()
        {
            logger.LogDebug("CreateMessageWindow()");
            // An existing window is reused, so repeat calls do nothing. After a failed create the
            // handle stays zero, and the next call tries again.
            if (_msgWindowHandle != IntPtr.Zero)
            {
                return;
            }
            // DefWindowProcW handles every message, so the window does only default processing.
            _wndProcCallback = User32.DefWindowProcW;
            var wndClass = new User32.WNDCLASS { lpfnWndProc = _wndProcCallback, lpszClassName = "ExaTransFDMessageWindow" };
            User32.RegisterClassW(ref wndClass);
            // With HWND_MESSAGE as parent this is a message-only window: it is never displayed and
            // only receives messages sent or posted to it.
            _msgWindowHandle = User32.CreateWindowExW(0, wndClass.lpszClassName, Name, 0, 0, 0, 0, 0, User32.HWND_MESSAGE, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            if (_msgWindowHandle == IntPtr.Zero)
            {
                logger.LogWarning("Unable to create the FD message window: error {Error}", System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Fetches the password from url with a POST of CMD=GET_PWD and the uid, sending the
        /// transcription's CSRF token and cookie. The response is passed through Decrypt and used
        /// with userName to log in through the _loginManager set by InitFD.
        /// </summary>
        private void LoginFDUser()
        {
            logger.LogDebug("LoginFDUser()");
            postData = "CMD=GET_PWD&UID=" + uid;

            //VMC-7576
            pwd = RemoteCall.Send(url, postData, "POST", TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie);
            Obfuscator oDecrypt = new Obfuscator();
            pwd = oDecrypt.Decrypt(pwd);
            _loginManager.Login(userName, pwd);
        }

        /// <summary>
        /// Uses the _loginManager that InitFD sets, so it needs InitFD to have run.
        /// </summary>
        private void LogoutFDUser()
        {
            logger.LogDebug("LogoutFDUser()");
            _loginManager.Logout();
        }
    }
}
