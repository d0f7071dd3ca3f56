/*
 * Loads a study into the transcription form. LoadUrl takes a launch URL and has SetUrl parse it
 * into server, session and option fields and ping the server. It then fetches the study's
 * transcription JSON, which LoadStudyInfo uses to fill the editor, lists and player. EnableButtons
 * then sets the action tab, edit mode and buttons from status, group and addendum number;
 * disableButtons undoes this when a launch fails. LoadUrl and LoadStudyInfo re-post themselves to
 * the UI thread, and a failed load ends the process.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Timers;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Exa;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Web.WebView2.Core;
using MetroFramework.Forms;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Microsoft.Web.WebView2.WinForms;
using NAudio.Wave;
using Newtonsoft.Json;
using Nuance.SpeechAnywhere;
using WebSocket4Net;
using EventArgs = System.EventArgs;
using File = System.IO.File;
using Timer = System.Timers.Timer;
using Util = VALDATOR.ExaTrans.WinApp.Common.Util;


namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : System.Windows.Forms.Form
    {
        /// <summary>
        /// CoreWebView2 exists only after a successful initialization, so the certificate handler
        /// is attached here. On failure the exception is logged and no handler is attached.
        /// </summary>
        private void OnCoreWebView2InitializationCompleted(object? sender, CoreWebView2InitializationCompletedEventArgs? e)
        {
            if (e.IsSuccess)
            {
                var w = (Microsoft.Web.WebView2.WinForms.WebView2)sender;
                w.CoreWebView2.ServerCertificateErrorDetected += OnCoreWebView2ServerCertificateErrorDetected;
            }
            else
            {
                logger.LogError(e.InitializationException, "Cannot initialize WebView2");
            }
        }

        /// <summary>
        /// ExaClient.ConfirmCertificate decides. True continues the request despite the certificate
        /// error with AlwaysAllow; false cancels it.
        /// </summary>
        private void OnCoreWebView2ServerCertificateErrorDetected(object? sender, CoreWebView2ServerCertificateErrorDetectedEventArgs? e)
        {
            if (ExaClient.ConfirmCertificate())
                e.Action = CoreWebView2ServerCertificateErrorAction.AlwaysAllow;
            else
                e.Action = CoreWebView2ServerCertificateErrorAction.Cancel;
        }


        /// <summary>
        /// The form goes on a named screen only when there is more than one screen and
        /// Options.ScreenName matches a device. In that case the form is sized to that screen, the
        /// screen is kept in startScreen and the form is placed manually. Every other case,
        /// including a name that matches no screen, sizes the form to the primary screen and leaves
        /// the start position alone. Errors are only logged.
        /// </summary>
        private void SetScreenLocation()
        {
            logger.LogDebug("SetScreenLocation()");
            try
            {

                if (Screen.AllScreens.Length > 1)
                {

                    string host = string.Empty;
                    if (!string.IsNullOrEmpty(Options.ScreenName))
                    {
                        host = Options.ScreenName;
                    }
                    if (host != string.Empty)
                    {
                        Screen screen = GetSecondaryScreen(host);
                        if (screen != null)
                        {

                            SetFormSize(screen);

                            logger.LogInformation("Screen name used for loading: {DeviceName}", screen.DeviceName);
                            startScreen = screen;

                            StartPosition = FormStartPosition.Manual;
                            logger.LogInformation("screen.WorkingArea.Location.Y-{ScreenLocationY}  screen.Bounds.Height-{ScreenBoundsHeight}  this.Height-{Height}", screen.WorkingArea.Location.Y, screen.Bounds.Height, Height);
                            // Centres the form across the screen's full width and puts its top one
                            // pixel below the working area's top. For a screen at X 1920 that is
                            // 1920 wide, a 1200-wide form gets X = 1920 + 360 = 2280.
                            Location = new Point(screen.WorkingArea.Location.X + (screen.Bounds.Width - Width) / 2,
                                screen.WorkingArea.Location.Y + 1);

                            // Records that a manual position was applied. The primary-screen
                            // branches leave this flag unchanged.
                            bScreenPosSet = true;
                        }
                        else
                        {
                            SetFormSize(Screen.PrimaryScreen);
                        }
                    }
                    else
                    {
                        SetFormSize(Screen.PrimaryScreen);
                    }
                }
                else
                {
                    SetFormSize(Screen.PrimaryScreen);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to set screen location");
            }
        }

        /// <summary>
        /// Returns the first screen whose DeviceName equals sName exactly, which may be the primary
        /// screen, or null when none matches.
        /// </summary>
        public Screen GetSecondaryScreen(string sName)
        {
            logger.LogDebug("GetSecondaryScreen()");
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.DeviceName == sName)
                {
                    return screen;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the device name of the screen holding most of the form to the ScreenName app
        /// setting in the executable's config file.
        /// </summary>
        private void SaveScreenLocation()
        {
            logger.LogDebug("SaveScreenLocation()");
            try
            {

                Screen screen = Screen.FromControl(this);

                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Removing the key first leaves a single value for it instead of adding to an
                // existing entry.
                config.AppSettings.Settings.Remove("ScreenName");
                config.AppSettings.Settings.Add("ScreenName", screen.DeviceName);
                config.Save(ConfigurationSaveMode.Modified);
                // Makes later reads through ConfigurationManager see the saved value instead of
                // the cached section.
                ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to save screen location");
            }
        }

        /// <summary>
        /// Read from the running assembly's file each time the property is used.
        /// CheckExaTransVersion shows it and compares it with the server's version.
        /// </summary>
        public static string Version
        {
            get
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(
                    System.Reflection.Assembly.GetExecutingAssembly().Location
                );

                return versionInfo.FileVersion;
            }
        }

        #region Base methods



        /// <summary>
        /// The tab comes from defaultTransTab, which SetUrl takes from the TransTab launch
        /// parameter. reload decides whether Notes or Docs content is rebuilt before the tab is
        /// shown. An unknown value focuses the editor, as Transcription does.
        /// </summary>
        private void SetTab(bool reload)
        {
            logger.LogDebug("SetTab()");
            switch (defaultTransTab)
            {
                case "Transcription":
                    textControl1.Focus();
                    break;
                case "Prior Reports":
                    // The flag is cleared before the tab is selected and tested afterwards. The
                    // fallback to the first tab happens only if something run by the selection
                    // sets it.
                    bNoPriorReports = false;
                    tabControl1.SelectedTab = tabPriorReports;

                    if (bNoPriorReports)
                    {
                        tabControl1.SelectedTab = tabControl1.TabPages[0];
                    }
                    break;

                case "Notes":
                    if (reload)
                    {
                        LoadNotesTab();
                    }

                    // Notes is selected by position, so it must stay the fourth page of
                    // tabControl1.
                    tabControl1.SelectedTab = tabControl1.TabPages[3];
                    break;

                case "Docs":
                    if (reload)
                    {
                        LoadDocsTab();
                    }

                    tabControl1.SelectedTab = tabDocuments;
                    break;

                default:
                    textControl1.Focus();
                    break;
            }
        }

        public delegate void LoadUrlDelegate(string url);

        /// <summary>
        /// Parses rawUrl, builds the API URLs and session fields from its query, pings the server
        /// and loads user settings, then reads the speech and UI options. It returns false after
        /// telling the user when the URL cannot be read or the server does not answer. It also
        /// returns false, with only a log entry, when anything throws.
        /// </summary>
        public Boolean SetUrl()
        {
            logger.LogDebug("SetUrl()");
            try
            {

                // timer1 is left stopped whenever false is returned. LoadStudyInfo starts it again
                // at the end of a successful load.
                timer1.Stop();
                bool isValidUrl = false;

                string pattern = @"^(?:(?<network>exat|http|https)|file)://(?(network)(?:(?<scheme>http:|https:)@))(?<host>[_\-\w\d\.]+?)(?::(?<port>\d*))?/(?<page>(?<path>[^?]*)(?:\?(?<query>.*))?)$";

                Match m = Regex.Match(rawUrl, pattern);

                if (m.Success)
                {
                    sProtocol = m.Groups["scheme"].Value;
                    sServer = m.Groups["host"].Value;
                    sPort = m.Groups["port"].Value;
                    sPage = m.Groups["page"].Value;
                    var query = m.Groups["query"].Value;
                    nameValueTable = HttpUtility.ParseQueryString(query);
                    isValidUrl = true;
                }
                else if (Uri.TryCreate(rawUrl, UriKind.Absolute, out var uri))
                {
                    sPage = uri.LocalPath;
                    nameValueTable = HttpUtility.ParseQueryString(uri.Query);
                    if (Uri.TryCreate(nameValueTable["host_name"], UriKind.Absolute, out var hostUri))
                    {
                        sProtocol = hostUri.Scheme + ":";
                        sServer = hostUri.Host;
                        sPort = hostUri.Port.ToString();
                        isValidUrl = true;
                    }
                }

                if (!isValidUrl)
                {
                    this.ShowMessageBox("Invalid URL " + rawUrl);
                    lblStatus.Text = "Invalid URL " + rawUrl;
                    return false;
                }


                // The query table is mapped onto a Trans object. Its ids, session and CSRF values
                // feed both the api object and the new exaApi client.
                TranscriptionObj = Util.GetObject<Trans>(nameValueTable);

                company_code = TranscriptionObj.company_code;
                user_id = TranscriptionObj.user_id;

                api.basesessionId = TranscriptionObj.base_session_id;
                api.sessionId = TranscriptionObj.session_id;
                api.csrfToken = TranscriptionObj.csrfToken;
                api.csrfCookie = TranscriptionObj.csrfCookie;

                url = sProtocol + "//" + sServer + ":" + sPort + "/api/ext/cmd/" + company_code + "?session=" + TranscriptionObj.base_session_id;

                restUrl = sProtocol + "//" + sServer + ":" + sPort;
                exaApi = new(restUrl, TranscriptionObj.session_id, TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie);

                if (!exaApi.Ping(logger))
                {
                    this.ShowMessageBox("Unable to connect to Exa server.", "Connection Issue", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Settings load synchronously because the lines after this one read userSettings.
                AsyncHelper.RunSync(() => userSettings.LoadAsync(exaApi, restUrl, user_id));

                userSettingsControl.UserSettings = userSettings;

                SetStyles();

                chkEnableApprovals.Visible = userSettings.ShowEnableApprovals;
                // The approvals box is shown only when settings ask for it, and is checked when
                // hidden. EnableButtons then enables the approve buttons from that checked state.
                chkEnableApprovals.Checked = !userSettings.ShowEnableApprovals;

                logger.LogInformation("check for dragon user...");
                studyID = nameValueTable["STUDY_ID"];
                if (nameValueTable["username"] != null)
                {
                    userName = nameValueTable["username"];
                    logger.LogInformation("dragon user: {Username}", userName);
                    // An MModal value of -1 counts as absent, and the D360 value arrives Base64
                    // encoded.
                    uid = nameValueTable["MModal"] != null ? (nameValueTable["MModal"] == "-1" ? string.Empty : nameValueTable["MModal"]) : string.Empty;
                    d360OrgToken = nameValueTable["D360"] != null ? Util.DecodeBase64(nameValueTable["D360"]) : string.Empty;

                    // The mode depends on which of uid and d360OrgToken is set. Neither sets
                    // bIsDragonEnabled, only the token sets bDS360Enabled, only uid sets
                    // bIsMModalEnabled, and both set none.
                    if ((userName != string.Empty) && (uid == string.Empty) && (d360OrgToken == string.Empty))
                    {
                        logger.LogInformation("dragon enabled");
                        bIsDragonEnabled = true;
                        // If a speaker is already loaded under a different user name, the process
                        // exits at once.
                        if (dgnSpeakerLoaded != string.Empty && dgnSpeakerLoaded != userName)
                        {
                            Environment.Exit(0);
                        }
                    }
                    else if ((userName != string.Empty) && (d360OrgToken != string.Empty) && (uid == string.Empty))
                    {
                        bDS360Enabled = true;
                    }
                    else if ((userName != string.Empty) && (uid != string.Empty) && (d360OrgToken == string.Empty))
                    {
                        bIsMModalEnabled = true;
                    }
                }

                logger.LogInformation("serverVersion: {Version}", nameValueTable["serverVersion"]);
                if (nameValueTable["pipename"] != null)
                {
                    namedPipe = nameValueTable["pipename"];
                }

                if (nameValueTable["TransTab"] != null)
                {
                    defaultTransTab = nameValueTable["TransTab"];
                }

                bNotesExist = nameValueTable["NotesExist"] != null;

                // The launch tag is used if present, otherwise Options.DefaultTag, both compared
                // in lowercase. A value that matches none of the three tags leaves all three flags
                // false.
                string tag = nameValueTable["tag"]?.ToLower();
                if (string.IsNullOrEmpty(tag))
                {
                    tag = Options.DefaultTag?.ToLower();
                }

                isDragon = tag == "dragon";
                isNVoq = tag == "nvoq";
                isMicDisabled = tag == "other";
                userSettingsControl.Type = tag;

                // Convert.ToBoolean throws on anything other than true or false in any case. The
                // exception lands in the catch, and SetUrl returns false.
                if (nameValueTable["enable_template_manager"] != null)
                    btnTemplate.Visible = Convert.ToBoolean(nameValueTable["enable_template_manager"]);

                if (isNVoq)
                {
                    // Missing values become empty strings before SetnVoqParams receives them.
                    nVoqUserName = nameValueTable["nVoqUN"] != null ? nameValueTable["nVoqUN"] : "";
                    nVoqPassword = nameValueTable["nVoqPass"] != null ? nameValueTable["nVoqPass"] : "";
                    nVoqDomainUrl = nameValueTable["nVoqUrl"] != null ? nameValueTable["nVoqUrl"] : "";
                    nVoqServiceUrl = nameValueTable["nVoqApiUrl"] != null ? nameValueTable["nVoqApiUrl"] : "";
                    var nVoqApi = new nVoqApiCall();
                    nVoqApi.SetnVoqParams(nVoqUserName, nVoqPassword, nVoqDomainUrl);
                        // to trigger mic button
                        StopEvent();
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to SetUrl");
                return false;
            }

            return true;
        }



        /// <summary>
        /// isVersionChecked is set only when the server returned a version, so a null reply lets a
        /// later call try again. A negative Compare result is taken as the local FileVersion being
        /// behind. It turns the version label red and sets needsUpdate.
        /// </summary>
        private void CheckExaTransVersion()
        {
            logger.LogDebug("CheckExaTransVersion()");
            if (!isVersionChecked)
            {
                var localVersion = Version;
                lblVersion.Text = localVersion;
                var serverVersion = api.GetExaTransServerVersion(TranscriptionObj.host_name, TranscriptionObj.session_id);
                
                if (serverVersion != null)
                {
                    isVersionChecked = true;
                    VerCheck myVerCheck = new VerCheck();
                    logger.LogInformation("Local Version: {Version}", localVersion);
                    int result = myVerCheck.Compare(localVersion, serverVersion);
                    logger.LogInformation("Compare result: {Result}", result);
                    
                    if (result < 0)
                    {
                        lblVersion.BackColor = Color.Red;
                        needsUpdate = true;
                    }
                }
            }
        }

        
        /// <summary>
        /// Shares isVersionChecked with CheckExaTransVersion, so whichever runs first stops the
        /// other. This one runs only with Options.AutoUpdate and compares the assembly version, not
        /// the file version. It sets the flag before comparing, so a check that throws is not
        /// retried.
        /// </summary>
        private void CheckExaVersion(string serverVersion)
        {
            logger.LogDebug("CheckExaVersion()");
            try
            {
                if (!isVersionChecked && Options.AutoUpdate)
                {
                    logger.LogInformation("In Version Check");
                    logger.LogInformation("Server Version: {Version}", serverVersion);
                    isVersionChecked = true;
                    var assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
                    VerCheck myVerCheck = new VerCheck();
                    logger.LogInformation("Local Version: {Version}", assemblyName.Version);
                    int result = myVerCheck.Compare(assemblyName.Version.ToString(), serverVersion);
                    if (result < 0)
                    {
                        if (this.ShowMessageBox("There is a new version on the server. Would you like to download?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.None) == DialogResult.Yes)
                        {
                            // On Yes, the helper program is downloaded only if it is missing. The
                            // new build is then saved as ExaTrans1.exe, and the helper is started
                            // with the new and original names plus the launch URL before this form
                            // closes.
                            if (!File.Exists("c:\\opal\\bin\\DelayExec.exe"))
                            {
                                myVerCheck.DownloadHttp(sProtocol + "//" + sServer + ":" + sPort + "/opalweb/files/DelayExec.exe", "c:\\opal\\bin\\DelayExec.exe");
                                logger.LogInformation("Download DelayExec.exe completed");
                                   
                            }
                            myVerCheck.DownloadHttp(sProtocol + "//" + sServer + ":" + sPort + "/opalweb/files/ExaTrans.exe", "c:\\opal\\bin\\ExaTrans1.exe");
                            logger.LogInformation("Download Exatrans.exe completed");
                           
                            Process nwProcess = new Process();
                            nwProcess.StartInfo.FileName = "c:\\opal\\bin\\delayexec.exe";
                            // QuoteArgument keeps rawUrl as one argument even when it contains
                            // spaces or quotes.
                            nwProcess.StartInfo.Arguments = "new:ExaTrans1.exe orig:ExaTrans.exe " + QuoteArgument(rawUrl);
                            nwProcess.Start();

                            Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to CheckExaVersion");
                
            }
        }

        /// <summary>
        /// Quotes a value so the usual Windows command-line parsing reads it back as one argument.
        /// Backslashes are counted and written as they are, unless a quote follows; then they are
        /// doubled and one more escapes the quote. Trailing backslashes are doubled before the
        /// closing quote. Input a"b\ becomes "a\"b\\", and null becomes an empty quoted pair.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var sb = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                sb.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        #endregion

        #region Form Handling/Calls

        /// <summary>
        /// Reads the study ids, patient id, status and description from the xd document. A missing
        /// node throws NullReferenceException, which is logged. Fields already read keep their new
        /// values, and edit mode is not switched on.
        /// </summary>
        private void SetTextBoxesLabels(ref JSONResponse<TransMerge> tx)
        {
            logger.LogDebug("SetTextBoxesLabels()");

            try
            {
                cryptStudyID = xd.SelectSingleNode("opal/study/crypt-id").InnerText;
                studyID = xd.SelectSingleNode("opal/study/id").InnerText;

                patientID = xd.SelectSingleNode("opal/study/patient/pid").InnerText;
                studyStatus = xd.SelectSingleNode("opal/study/status").InnerText;

                lblStudyDesc.Text = xd.SelectSingleNode("opal/study/desc").InnerText;

                 textControl1.EditMode = TXTextControl.EditMode.Edit;

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to SetTextBoxesLabel");
            }
        }


        /// <summary>
        /// Invoke waits for the UI thread to set the text, so the caller continues only after the
        /// label has changed.
        /// </summary>
        private void setLabelTextThreadSafe(System.Windows.Forms.Label l, string text)
        {
            if (l.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate { l.Text = text; }));
            }
            else
            {
                l.Text = text;
            }
        }



        

        public delegate void LoadStudyInfoDelegate(string transInfoJson);
        
        /// <summary>
        /// From a worker thread, the call is re-posted with BeginInvoke and returns at once, so the
        /// load always runs on the UI thread.
        /// </summary>
        public void LoadUrl(string url)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new LoadUrlDelegate(LoadUrl), url);
                return;
            }
            logger.LogDebug("LoadUrl()");

            // Disable the transcription if we are loading in a new study and we were already
            // transcribing something else.
            var currentStudyId = GetCurrentStudy(url);
            if (TranscriptionObj != null && TranscriptionObj.study_id != currentStudyId)
            {
#pragma warning disable CS4014
                // Unlock is started without being awaited, so the new load goes on while the old
                // study is being released.
                Unlock(0);
#pragma warning restore CS4014
            }
            rawUrl = url;
            // SetUrl has told the user why a launch cannot be read or its server reached; the
            // editor then leaves the earlier study as the closing jobs do, rather than reloading
            // it or keeping it under this launch's study.
            if (!SetUrl())
            {
                ClearTextBoxesLabels(true);
                disableButtons();
                return;
            }
            ShowLoading(true);
            string param = string.Empty;
            // Replaces the cmd segment of url with the study path. .../api/ext/cmd/C1?session=B
            // becomes .../api/ext/study_transcription/123?session=B.
            string transInfoJson = RemoteCall.Send(this.url.Replace("cmd/" + TranscriptionObj.company_code, string.Format("study_transcription/{0}", TranscriptionObj.study_id)), param, "GET", 
                TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie);
            var root = JSONParser.JsonToObj<StudyRoot>(transInfoJson);

            CheckSession(transInfoJson, false);
            // A reply that is no study (an expired session's login page) parses to null; the
            // load then ends through LoadStudyInfo's error path instead of an exception here.
            ResetTransObj(root?.response);
            // LoadStudyInfo parses the same reply again as TransRoot. An empty reply makes it
            // fetch the study itself.
            LoadStudyInfo(transInfoJson);


            StudyLock("", 0);
        }

        public delegate void UpdateStatusDelegate(string Title, string Message);
        public delegate void ShowStatusDelegate(string Title, string Message);
        public delegate void HideStatusDelegate();

        /// <summary>
        /// A non-empty reply takes the reload path: clear the form, load the lists and transcript,
        /// then set the buttons and edit mode. An empty reply takes the first-open path: fetch with
        /// screen_name=exa_trans, report splash progress, load facilities, move to the study's
        /// monitor and show the form. Both paths then apply the saved report count, facility,
        /// findings and flag, restart timer1 and turn TopMost off.
        /// </summary>
        public void LoadStudyInfo(string transInfoJson)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new LoadStudyInfoDelegate(LoadStudyInfo), transInfoJson);
                return;
            }
            logger.LogDebug("LoadStudyInfo({TransInfoJson})", transInfoJson);
            try
            {

                DateTime timeStart = DateTime.Now;
                logger.LogDebug("LoadStudyInfo() Begin {Start} for studyId - {StudyId}", timeStart,
                    TranscriptionObj.study_id);
                TransRoot? root = new();
                List<Trans>? tx = new();

                logger.LogDebug("FormWindowState - {WindowState}", WindowState);
                timer1.Stop();
                // TopMost stays on for the whole load and is turned off near the end.
                TopMost = true;
                bAppActive = true;

                tabControl1.SelectedTab = tabTrans;
                if (transInfoJson != string.Empty)
                {
                    logger.LogInformation("Starting Reload..");

                    ClearTextBoxesLabels(false);

                    root = JSONParser.JsonToObj<TransRoot>(transInfoJson);


                    tx = root.response.transcription;
                    // A reply without a transcription list ends the process after the message.
                    if (tx == null)
                    {
                        this.ShowMessageBox("Unable to load Transcripton. Please check the logs.");
                        logger.LogWarning("Unable to load Transcription. Transcription JSON: {TransInfoJson}", transInfoJson);
                        Environment.Exit(0);
                    }
                    accession_no = root.response.accession_no;

                    if (!allTemplatesLoaded)
                    {
                        LoadTemplates(cmbTemplate);
                    }

                    GetViewerToolsConfig(root.response.modality);

                    LoadFlags();

                    LoadFindings();

                    LoadTransInfo(tx);

                    EnableButtons();

                    // Fonts and edit mode are set only when the status is neither APP nor APCD.
                    // EnableButtons has already made approved studies read-only.
                    if (TranscriptionObj.study_status != "APP" && TranscriptionObj.study_status != "APCD")
                    {
                        LoadFont();
                        textControl1.EditMode = TXTextControl.EditMode.Edit;
                        WindowState = FormWindowState.Normal;
                        logger.LogInformation("edit mode enabled");
                    }

                    // Audio loads unless bIsDragonEnabled is set. When Options.IncludePlayer is
                    // set, it always loads.
                    if (!bIsDragonEnabled || VALDATOR.ExaTrans.WinApp.Common.Options.IncludePlayer)
                        LoadAudio();

                    hideShowButtons(false);
                    SetTab(true);
                    ShowLoading(false);
                    WindowState = FormWindowState.Normal;
                    TopMost = true;
                }
                else
                {
                    splashScreen.UpdateProgress(30);
                    string param = "screen_name=exa_trans";
                    transInfoJson = RemoteCall.Send(url.Replace("cmd/" + company_code, $"study_transcription/{TranscriptionObj.study_id}"), 
                        param, "GET", TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie);
                    root = JSONParser.JsonToObj<TransRoot>(transInfoJson);

                    tx = root?.response?.transcription;
                    if (tx == null)
                    {
                        this.ShowMessageBox("Unable to load Transcripton. Please check the logs.");
                        logger.LogWarning("Unable to load Transcription. Transcription JSON: {TransInfoJson}", transInfoJson);
                        Environment.Exit(0);
                    }
                    accession_no = root.response.accession_no;

                    splashScreen.UpdateProgress(40);
                    // grpIsTrans is set only on this first-open path. EnableButtons reads it to
                    // choose the transcriptionist tabs.
                    if (TranscriptionObj.user_type == "TR")
                    {
                        grpIsTrans = true;
                    }
                    splashScreen.UpdateProgress(50);
                    LoadFacilities();

                    splashScreen.UpdateProgress(55);
                    if (!allTemplatesLoaded)
                    {
                        LoadTemplates(cmbTemplate);
                    }

                    GetViewerToolsConfig(root.response.modality);


                    LoadFlags();

                    LoadFindings();

                    splashScreen.UpdateProgress(60);
                    logger.LogInformation("UpdateProgress(60)");

                    // This path tests studyStatus, which is read from the XML document, rather
                    // than TranscriptionObj's status.
                    if (studyStatus != "APPROVED" && studyStatus != "APP")
                    {
                        LoadFont();
                    }

                    LoadTransInfo(tx);

                    splashScreen.UpdateProgress(70);
                    logger.LogInformation("UpdateProgress(70)");

                    EnableButtons();

                    splashScreen.UpdateProgress(80);
                    logger.LogInformation("UpdateProgress(80)");

                    splashScreen.UpdateProgress(90);
                    logger.LogInformation("UpdateProgress(90)");

                    // Uses the same audio rule as the reload path. It also shows the player panel,
                    // and skips both when bIsMModalEnabled is set.
                    if (!bIsDragonEnabled || VALDATOR.ExaTrans.WinApp.Common.Options.IncludePlayer)
                    {
                        if (!bIsMModalEnabled)
                        {
                            pnlPlayer.Visible = true;
                            LoadAudio();
                        }
                    }

                    splashScreen.UpdateProgress(100);
                    splashScreen.Done();

                    // Moves the form to the monitor given by monitor_id before Show, so it first
                    // appears there.
                    Util.moveFormToScreenWithIdentifier(this, TranscriptionObj.monitor_id);

                    Show();
                }

                // Logic of compute and set real time report time counter
                if (root.response.report_count > 0)
                {
                    // Values are compared as whole milliseconds so that floating-point noise
                    // cannot stop a match. A server value of 1.5 and an item "1.5" both give 1500,
                    // so that item is selected. Items that do not parse are skipped, and with no
                    // match the selection stays unchanged.
                    int report_count_ms = Convert.ToInt32(Math.Round(root.response.report_count * 1000));
                    for (int i = 0; i < cmbReportCount.Items.Count; i++)
                    {
                        if (double.TryParse((string)cmbReportCount.Items[i], out double c))
                        {
                            int combo_count_ms = Convert.ToInt32(Math.Round(c * 1000));
                            if (report_count_ms == combo_count_ms)
                            {
                                cmbReportCount.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }

                // Each saved choice is applied only when the reply carries one. A null value
                // leaves the control as the load left it.
                if (root.response.facility_id != null)
                {
                    SetFacilityDD(root.response.facility_id);
                }

                if (root.response.critical_finding_id != null)
                {
                    SetFindings(root.response.critical_finding_id);
                }

                if (root.response.flag_id != null)
                {
                    setFlag(root.response.flag_id);
                }

                timer1.Start();

                TopMost = false;

                CountCalc();

                DateTime timeEnd = DateTime.Now;
                logger.LogTrace("LoadStudyInfo() End {TimeEnd}", timeEnd);
                logger.LogTrace("Elapsed - {TimeElapsed}", timeEnd - timeStart);
            }
            catch (Exception ex)
            {
                splashScreen.Done();
                this.ShowMessageBox("Error occurred while loading Transcription Window");
                logger.LogError(ex, "Unable to load transcription");
                // Note: When we are unable to load the transcription then there is no point in keeping
                // the transcription editor open. It will generate exceptions when trying to write to
                // closed/disposed controls.
                Environment.Exit(0);
            }
        }


        /// <summary>
        /// A status found in cannotTranscribe, compared in lowercase, disables saving and approving
        /// and shows the first action tab. Otherwise the buttons are enabled, with approve
        /// following chkEnableApprovals, and the action tab is chosen. Pre-readers on an unread
        /// study get page 4. Transcriptionists get page 2 for approved or addendum studies and page
        /// 1 otherwise. Other users get page 3 for approved or addendum studies and page 0
        /// otherwise.
        /// </summary>
        private void EnableButtons()
        {
            logger.LogDebug("EnableButtons()");
            try
            {
                if (cannotTranscribe.Contains(TranscriptionObj.study_status.ToLower()))
                {
                    tabControl2.SelectedTab = tabControl2.TabPages[0];
                    this.ShowMessageBox("This study cannot be transcribed due to its current status....");
                    chkEnableApprovals.Enabled = false;
                    btnApprove.Enabled = btnApproveNext.Enabled = false;
                    btnDoNotApprove.Enabled = btnSave.Enabled = false;
                }
                else
                {
                    chkEnableApprovals.Enabled = true;
                    btnApprove.Enabled = btnApproveNext.Enabled = chkEnableApprovals.Checked;
                    btnDoNotApprove.Enabled = btnSave.Enabled = true;
                    btnSkip.Enabled = btnPrelimApprove.Enabled = true;
                    btnSubmitForReview.Enabled = btnSubmitForReviewNext.Enabled = btnTranSave.Enabled = btnSkipTrans.Enabled = true;
                    btnAddAddendRad.Enabled = btnAddAddendTrans.Enabled = btnAddendTransSave.Enabled = btnAddendSR.Enabled = button1.Enabled = true;

                    if (grpIsPreread)
                    {
                        // Lowercase unread or unr, or exactly VIEWED, puts a pre-reader on page 4
                        // in edit mode without autosave. It returns before the group checks.
                        if (TranscriptionObj.study_status.ToLower() == "unread" || TranscriptionObj.study_status.ToLower() == "unr" || TranscriptionObj.study_status == "VIEWED")
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[4];
                            doAutoSave = false;
                            textControl1.EditMode = TXTextControl.EditMode.Edit;
                            cmbTemplate.Enabled = false;
                            return;
                        }
                    }

                    if (grpIsTrans)
                    {

                        // An approved study (status starting with app, or apcd) with no addendum
                        // opens read-only with only the add-addendum button. With an addendum
                        // number it falls through to the addendum branch. For status APPROVED and
                        // addendum_no 1, a transcriptionist gets page 2 with btnAddendSR and
                        // btnAddendTransSave shown.
                        if ((TranscriptionObj.study_status.ToLower().StartsWith("app")) ||
                            (TranscriptionObj.study_status.ToLower() == "apcd"))
                        {
                            if (TranscriptionObj.addendum_no == 0)
                            {
                                tabControl2.SelectedTab = tabControl2.TabPages[2];
                                btnAddAddendTrans.Visible = true;
                                btnAddendSR.Visible = false;
                                btnAddendTransSave.Visible = false;
                                doAutoSave = false;
                                textControl1.EditMode = TXTextControl.EditMode.ReadAndSelect;
                                cmbTemplate.Enabled = false;
                                return;
                            }

                        }
                        if (TranscriptionObj.addendum_no > 0)
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[2];
                            btnAddAddendTrans.Visible = false;
                            btnAddendSR.Visible = true;
                            btnAddendTransSave.Visible = true;
                            isAddendum = true;
                            doAutoSave = true;
                        }
                        else
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[1];
                            doAutoSave = true;
                            isAddendum = false;
                            textControl1.EditMode = TXTextControl.EditMode.Edit;
                            // As on the radiologist's page: an approved study opened before
                            // disabled the templates.
                            cmbTemplate.Enabled = true;
                        }
                    }
                    else
                    {
                        // For other users, approval wins over the addendum number. An approved
                        // study stays read-only on page 3 even when addendum_no is above 0.
                        if ((TranscriptionObj.study_status.ToLower().StartsWith("app")) ||
                            (TranscriptionObj.study_status.ToLower() == "apcd"))
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[3];
                            btnAddAddendRad.Visible = true;
                            btnAddendApprove.Visible = false;
                            btnAddendSaveRad.Visible = false;
                            doAutoSave = false;
                            textControl1.EditMode = TXTextControl.EditMode.ReadAndSelect;
                            cmbTemplate.Enabled = false;
                        }
                        else if ((TranscriptionObj.addendum_no > 0))
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[3];
                            btnAddAddendRad.Visible = false;
                            btnAddendApprove.Visible = true;
                            btnAddendSaveRad.Visible = true;
                            btnAddendApprove.Enabled = true;
                            btnAddendSaveRad.Enabled = true;
                            isAddendum = true;
                            doAutoSave = true;
                        }
                        else
                        {
                            tabControl2.SelectedTab = tabControl2.TabPages[0];
                            textControl1.EditMode = TXTextControl.EditMode.Edit;
                            doAutoSave = true;
                            isAddendum = false;
                            cmbTemplate.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so whatever tab and button state was set before the
                // exception stays in place.
                logger.LogError(ex, "Unable to EnableButtons");
            }
        }

        /// <summary>
        /// Counterpart of EnableButtons: disables what it enables, so nothing can be saved or
        /// approved until the next study is loaded.
        /// </summary>
        private void disableButtons()
        {
            logger.LogDebug("disableButtons()");
            chkEnableApprovals.Enabled = false;
            btnApprove.Enabled = btnApproveNext.Enabled = false;
            btnDoNotApprove.Enabled = btnSave.Enabled = false;
            btnSkip.Enabled = btnPrelimApprove.Enabled = false;
            // Also disables the radiologist addendum buttons, which EnableButtons enables only in
            // its addendum branch.
            btnAddendApprove.Enabled = btnAddendSaveRad.Enabled = false;
            btnSubmitForReview.Enabled = btnSubmitForReviewNext.Enabled = btnTranSave.Enabled = btnSkipTrans.Enabled = false;
            btnAddAddendRad.Enabled = btnAddAddendTrans.Enabled = btnAddendTransSave.Enabled = btnAddendSR.Enabled = button1.Enabled = false;
        }

        /// <summary>
        /// Shows or hides the page navigation buttons beside the editor.
        /// </summary>
        private void hideShowButtons(bool show)
        {
            btnPageUp.Visible = btnPageDown.Visible = show;
        }
    }
        #endregion
}
