/*
 * Holds the form's setup and support routines: picking list entries by id, theming and sizing the
 * window, saving user spell-check dictionaries to the exe config, loading web tabs, auto-correct
 * and macro commands, drawing a monitor picker, and starting the Dragon ActiveX controls.
 * TranscriptionObj is shared state: its ids feed the document and prior-report URLs, Unlock and
 * the macro download. MinimizeWindow runs ClearTextBoxesLabels, which resets the per-study fields
 * and then calls Unlock before the window is minimized. The monitor picker rebuilds itself each
 * time one of its buttons is clicked. LoadSpeakerAndTopic does nothing until LoadDragon has
 * created axDgnEngineControl1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using Microsoft.Extensions.Logging;

namespace VALDATOR.ExaTrans.WinApp;

public partial class ExaTx : Form
{
    /// <summary>
    /// Walks the combo items and stops at the first whose Id equals fID, storing it in facilityID
    /// and selecting it; when nothing matches, both facilityID and the current selection are left
    /// unchanged.
    /// </summary>
    private void SetFacilityDD(string fID)
    {
        logger.LogDebug("SetFacilityDD({fID})", fID);

        foreach (VALDATOR.ExaTrans.WinApp.Common.TemplateListItem ci in cmbFacility.Items)
            if (ci.Id == fID)
            {
                facilityID = fID;
                cmbFacility.SelectedItem = ci;
                break;
            }
    }

    /// <summary>
    /// Same first-match search as SetFacilityDD, but only the selection changes; no field records
    /// the finding id.
    /// </summary>
    private void SetFindings(string findingId)
    {
        logger.LogDebug("SetFindings({cfd})", findingId);

        foreach (VALDATOR.ExaTrans.WinApp.Common.TemplateListItem ci in cmbFindings.Items)
            if (ci.Id == findingId)
            {
                cmbFindings.SelectedItem = ci;
                break;
            }
    }

    /// <summary>
    /// Checks the first item whose Value text equals each given id; unknown ids are skipped and
    /// already-checked items are never unchecked. A null array throws in string.Join at the log
    /// call.
    /// </summary>
    private void setFlag(string[] flagId)
    {
        logger.LogDebug("SetFlag({flagId})", string.Join(", ", flagId));

        foreach (string id in flagId)
        {
            // The item list is cast and copied again for every id, so the cost grows as ids times
            // items.
            int index = ccb.Items.Cast<Common.CCBoxItem>().ToList().FindIndex(x => x.Value.ToString() == id);
            if (index != -1)
            {
                ccb.SetItemChecked(index, true);
            }
        }
    }

    private void Exa_Resize(object sender, EventArgs e)
    {
    }

    /// <summary>
    ///     Loads the form window's theme.
    /// </summary>
    private void SetStyles()
    {
        logger.LogDebug("SetStyles()");

        try
        {
            // Uses the saved theme name only when it is non-empty and is a StandardThemes key,
            // otherwise "Light"; for example "Dark" (if defined) is kept, while an unknown "Foo"
            // falls back to Light.
            theme = !string.IsNullOrEmpty(userSettings.Theme) && Theme.StandardThemes.TryGetValue(userSettings.Theme, out var t) ? t : Theme.StandardThemes["Light"];
            userSettingsControl.Theme = theme;
            theme.Apply(this);
            // The mic images follow the theme's DarkStyle, and ShowLoading later reuses mic_off,
            // so they must be set here before any loading state is shown.
            mic_off = theme.DarkStyle ? Properties.Resources.mic_off_dark : Properties.Resources.mic_off_light;

            mic_on = theme.DarkStyle ? Properties.Resources.mic_on_dark : Properties.Resources.mic_on_light;

            picRecord.Image = mic_off;
        }
        catch (Exception ex)
        {
            // A failure is only logged, so the form keeps whatever theme and images it already
            // had.
            logger.LogError(ex, "Unable to SetStyles");
        }
    }

    private void SetFormSize(Screen screen)
    {
        logger.LogDebug("SetFormSize()");

        // WorkingArea leaves out the taskbar; the form is made 10 px smaller and placed at desktop
        // point (5,5), giving a 5 px margin, e.g. a 1920x1040 working area gives 1910x1030.
        Rectangle workingRectangle = screen.WorkingArea;

        Size = new Size(workingRectangle.Width - 10, workingRectangle.Height - 10);
        Location = new Point(5, 5);
    }


    private void SaveDictionary()
    {
        logger.LogDebug("SaveDictionary()");

        try
        {
            // Element 0 is the program path; Path.Combine returns it unchanged when it is already
            // rooted, so folder only applies to a relative path.
            string configFile = Environment.GetCommandLineArgs()[0];
            Configuration config = ConfigurationManager.OpenExeConfiguration(Path.Combine(folder, configFile));

            KeyValueConfigurationCollection settings = config.AppSettings.Settings;

            string value = "";
            List<string> savedNames = [];
            while (txSpellChecker1.Dictionaries.MoveNext())
            {
                // Only user dictionaries are saved, and medspell.txd is left out.
                if (txSpellChecker1.Dictionaries.Current is TXTextControl.Proofing.UserDictionary ud)
                    if (ud.Name != "medspell.txd")
                    {
                        // A repeated name gets "1" added to its base name, so two dictionaries
                        // both called custom.txd are saved as custom.txd and custom1.txd.
                        string fileName = savedNames.IndexOf(ud.Name) == -1 ? ud.Name : Path.GetFileNameWithoutExtension(ud.Name) + "1";
                        savedNames.Add(fileName);
                        fileName = Path.ChangeExtension(Path.Combine(folder, fileName), ".txd");
                        ud.Save(fileName);
                        // Builds a comma-separated list of "path?language" entries, e.g.
                        // "a.txd?en-US,b.txd?"; a null Language leaves nothing after the '?'.
                        value += value.Length > 0 ? "," + fileName : fileName;
                        value += "?" + ud.Language?.ToString();
                    }
            }

            // Adds the UserDic key when the config file has none, and overwrites it otherwise.
            if (settings["UserDic"] == null)
                settings.Add("UserDic", value);
            else
                settings["UserDic"].Value = value;

            // Modified mode writes only the changed settings, and RefreshSection makes later
            // ConfigurationManager reads see the new UserDic value instead of the cached one.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to SaveDictionary");
        }
    }

    public delegate void ShowLoadingEvent(bool isVisible);

    /// <summary>
    /// When called from a worker thread, it re-enters itself on the UI thread through a blocking
    /// Invoke and returns. On the UI thread, hiding the indicator in nVoq mode also resets the mic
    /// icon and record status, and tabControl2 stays disabled while the status text is showing.
    /// </summary>
    public void ShowLoading(bool isVisible)
    {
        if (InvokeRequired)
        {
            _ = Invoke(new ShowLoadingEvent(ShowLoading), new object[] { isVisible });
            return;
        }

        logger.LogDebug("ShowLoading()");

        if (!isVisible && isNVoq)
        {
            picRecord.Image = mic_off;
            lblRecordStatus.Text = string.Empty;
        }

        lblStatus.Text = isVisible ? "Working On Your Request ....." : string.Empty;
        tabControl2.Enabled = !isVisible;
    }

    public void MinimizeWindow()
    {
        logger.LogDebug("MinimizeWindow()");

        // Clearing runs first, so the study is unlocked before the window is minimized and
        // StopEvent is called.
        ClearTextBoxesLabels(true);
        WindowState = FormWindowState.Minimized;
        StopEvent();
    }

    /// <summary>
    /// Puts every per-study field back to its empty value (empty strings, -1 numbers, "-1" ids) and
    /// optionally unlocks the study. Because Unlock sits inside the same try, an exception partway
    /// through leaves the later fields uncleared and skips the unlock.
    /// </summary>
    private void ClearTextBoxesLabels(bool callUnlock)
    {
        logger.LogDebug("ClearTextBoxesLabels({CallUnlock})", callUnlock);

        try
        {
            // The timer is stopped before any field is reset.
            timer1.Stop();

            cryptStudyID = string.Empty;
            rawUrl = string.Empty;
            studyID = string.Empty;
            addendStatus = -1;
            trans_row_id = -1;
            refPhyID = "-1";
            spID = "-1";
            studyStatus = string.Empty;
            facilityID = string.Empty;
            // Index 1 selects the combo's second entry as the default report count.
            cmbReportCount.SelectedIndex = 1;
            patientID = string.Empty;
            lblStudyDesc.Text = string.Empty;

            textControl1.Text = string.Empty;
            // After the text is emptied, italic is turned off on the current selection.
            textControl1.Selection.Italic = false;

            if (callUnlock)
                Unlock();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to ClearTextBoxesLabels");
        }
    }

    /// <summary>
    /// A study_id of 0 or less falls back to the loaded study, so Unlock() with study 42 loaded
    /// unlocks 42, while Unlock(7) unlocks 7. It does nothing when no study is loaded, and API
    /// errors are only logged.
    /// </summary>
    public void Unlock(long study_id = 0)
    {
        logger.LogDebug("Unlock()");

        try
        {
            if (TranscriptionObj != null)
            {
                // Host, company, user and session still come from TranscriptionObj even when a
                // different study id is passed.
                study_id = study_id > 0 ? study_id : TranscriptionObj.study_id;

                logger.LogInformation("Unlocking study - {StudyId} - sessionid-{SessionId}", study_id, TranscriptionObj.session_id);

                api.LockUnLockStudy(TranscriptionObj.host_name, TranscriptionObj.company_id,
                     study_id, TranscriptionObj.user_id, userName, "unlock", "");
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to Unlock");
        }
    }

    public void CheckSession(string response, bool exitForm)
    {
        logger.LogDebug("CheckSession({Response}, {ExitForm})", response, exitForm);

        // An expired session is recognized only by the text "DoLogin()" appearing in the response;
        // response must not be null.
        if (response.Contains("DoLogin()"))
        {
            splashScreen.Done();
            this.ShowMessageBox("Session Expired. Please re-login.");
            if (exitForm)
            {
                // Ends the whole process with exit code 0, with no unlock or settings save.
                Environment.Exit(0);
            }
        }
    }

    public void CloseApp()
    {
        Environment.Exit(0);
    }

    /// <summary>
    /// Reads find/replace pairs from AutoCorrect.xml in folder into htAutoCorrect. The table is
    /// replaced only when at least one option exists, so a file with zero options keeps the
    /// previous table, which may be null.
    /// </summary>
    private void LoadAutoCorrect()
    {
        logger.LogDebug("LoadAutoCorrect()");

        try
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(Path.Combine(folder, "AutoCorrect.xml"));
            XmlNodeList nodes = xDoc.SelectNodes("auto-correct/option");
            if (nodes.Count > 0)
            {
                htAutoCorrect = new Hashtable();
                foreach (XmlNode node in nodes)
                {
                    // The per-node try means a missing find/replace child, or a duplicate find key
                    // rejected by Hashtable.Add, drops only that entry; the first entry for a key
                    // wins.
                    try
                    {
                        htAutoCorrect.Add(node.SelectSingleNode("find").InnerText, node.SelectSingleNode("replace").InnerText);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Unable to LoadAutoCorrect");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadAutoCorrect");
        }
    }

    private void LoadNotesTab()
    {
    }

    /// <summary>
    /// Builds the documents URL from the study, user, company and base session ids, then clears the
    /// cookies for restUrl before navigating. If the WebView2 core is not yet initialized,
    /// CoreWebView2 is null and the error is only logged.
    /// </summary>
    private async Task LoadDocsTab()
    {
        logger.LogDebug("LoadDocsTab()");

        try
        {
            string docsUrl = restUrl + string.Format("/studyDocuments?study_id={0}&user_id={1}&company_id={2}&session_id={3}&from=exa_trans",
                          TranscriptionObj.study_id, TranscriptionObj.user_id, TranscriptionObj.company_id, TranscriptionObj.base_session_id);
            logger.LogDebug("DocsUrl: {Url}", docsUrl);
            await wbDocs.CoreWebView2.DeleteCookiesByUri(restUrl);
            wbDocs.CoreWebView2.Navigate(docsUrl);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadDocsTab");
        }
    }

    /// <summary>
    /// Same pattern as LoadDocsTab but against studyReports, with uid/cid parameter names and
    /// can_load_no_instances=true.
    /// </summary>
    private async Task LoadPriorReports()
    {
        logger.LogDebug("LoadPriorReports()");

        try
        {
            string priorReportsUrl = restUrl + string.Format("/studyReports?study_id={0}&uid={1}&cid={2}&session_id={3}&can_load_no_instances=true",
                          TranscriptionObj.study_id, TranscriptionObj.user_id, TranscriptionObj.company_id, TranscriptionObj.base_session_id);
            logger.LogDebug("PriorReportsUrl: {Url}", priorReportsUrl);
            await wbPriors.CoreWebView2.DeleteCookiesByUri(restUrl);
            wbPriors.CoreWebView2.Navigate(priorReportsUrl);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadPriorReports");
        }
    }

    private void LoadMonitorSettingsTab(string setupScreenId)
    {
        logger.LogDebug("LoadMonitorSettingsTab({SetupScreenId})", setupScreenId);

        Screen[] screens = Screen.AllScreens;
        Screen currentScreen = Screen.FromControl(this);

        // Removes every control except the btnMonitor template; i advances only when a control is
        // kept, because RemoveAt shifts the later controls down.
        for (int i = 0; i < tabMonitorSettings.Controls.Count;)
        {
            var c = tabMonitorSettings.Controls.OfType<Control>().ElementAt(i);

            if (c == btnMonitor)
            {
                i++;
            }
            else
            {
                tabMonitorSettings.Controls.RemoveAt(i);
                // Each removed control is disposed; the kept template stays alive.
                c.Dispose();
            }
        }

        if (setupScreenId == null)
        {
            // A null id falls back to the saved screen name; setupScreen stays null when no
            // attached screen matches that id.
            setupScreenId = Options.ScreenName;
        }
        Screen setupScreen = Util.screenWithIdentifier(setupScreenId);

        // The margins are a fifth of the form's size, but the drawing area is the tab's size minus
        // both margins, e.g. form width 1500 and tab width 1400 give minX 300 and width 800.
        int minX = this.Width / 5;
        int minY = this.Height / 5;

        int width = tabMonitorSettings.Width - 2 * minX;
        int height = tabMonitorSettings.Height - 2 * minY;

        // Find combined size
        int combinedLeft = Screen.PrimaryScreen.Bounds.Left;
        // Seeded from the primary screen, the loop grows this rectangle to the bounding box of all
        // screens on the virtual desktop.
        int combinedTop = Screen.PrimaryScreen.Bounds.Top;
        int combinedRight = Screen.PrimaryScreen.Bounds.Right;
        int combinedBottom = Screen.PrimaryScreen.Bounds.Bottom;
        foreach (Screen screen in screens)
        {
            if (combinedLeft > screen.Bounds.Left)
            {
                combinedLeft = screen.Bounds.Left;
            }
            if (combinedTop > screen.Bounds.Top)
            {
                combinedTop = screen.Bounds.Top;
            }
            if (combinedRight < screen.Bounds.Right)
            {
                combinedRight = screen.Bounds.Right;
            }
            if (combinedBottom < screen.Bounds.Bottom)
            {
                combinedBottom = screen.Bounds.Bottom;
            }
        }
        int combinedWidth = combinedRight - combinedLeft;
        // Guards the divisions below against a zero-size desktop.
        if (combinedWidth == 0)
        {
            combinedWidth = 1;
        }
        int combinedHeight = combinedBottom - combinedTop;
        if (combinedHeight == 0)
        {
            combinedHeight = 1;
        }

        // Starts true for any non-empty id and is cleared once an attached screen matches it, so a
        // saved monitor that is not plugged in gets its own extra button.
        bool notConnected = setupScreenId != null && setupScreenId.Length > 0;
        foreach (Screen screen in screens)
        {
            PropertyInfo[] propertyInfos;
            // Every writable public property is copied by reflection from the template onto the
            // new button, skipping WindowTarget; Tag and Visible are then overwritten, so a hidden
            // template still gives visible buttons.
            propertyInfos = typeof(System.Windows.Forms.Button).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            Button button = new Button();
            foreach (PropertyInfo property in propertyInfos)
            {
                if (property.CanWrite && property.Name != "WindowTarget")
                    property.SetValue(button, property.GetValue(this.btnMonitor, null), null);
            }
            button.Tag = "NoStyle";
            button.Visible = true;
            string buttonText = screen.DeviceName + "\r\n\r\n(" + screen.Bounds.Width.ToString() + " x " + screen.Bounds.Height.ToString() + ")";
            if (screen.Equals(currentScreen))
            {
                buttonText = buttonText + "\r\n\r\nThis monitor";
            }
            if (screen.Equals(setupScreen))
            {
                button.BackColor = Color.LightGreen;
                notConnected = false;
            }
            button.Text = buttonText;
            // Scales each screen's desktop bounds into the drawing area with integer math; e.g.
            // two 1920-wide screens side by side (combined width 3840), width 800 and minX 300 put
            // the second screen at left 300+800*1920/3840=700 with width 400.
            button.Bounds = new Rectangle(minX + width * (screen.Bounds.X - combinedLeft) / combinedWidth, minY + height * (screen.Bounds.Y - combinedTop) / combinedHeight, width * screen.Bounds.Width / combinedWidth, height * screen.Bounds.Height / combinedHeight);
            button.Click += (object btn, EventArgs ev) =>
            {
                // The original id is passed on only when it did not match an attached screen, so
                // the not-connected button survives the rebuild.
                SelectMonitor(screen.DeviceName, setupScreen == null ? setupScreenId : null);
            };

            tabMonitorSettings.Controls.Add(button);
        }

        if (notConnected)
        {
            PropertyInfo[] propertyInfos;
            propertyInfos = typeof(System.Windows.Forms.Button).GetProperties(BindingFlags.Public | BindingFlags.Instance);

            Button button = new Button();
            foreach (PropertyInfo property in propertyInfos)
            {
                if (property.CanWrite && property.Name != "WindowTarget")
                    property.SetValue(button, property.GetValue(this.btnMonitor, null), null);
            }
            button.Tag = "NoStyle";
            button.Visible = true;
            string buttonText = "Not connected monitor\r\n\r\n" + setupScreenId;
            button.BackColor = Color.LightGreen;
            button.Text = buttonText;
            // The extra button sits in the top margin, spanning the drawing width with half the
            // margin's height.
            button.Bounds = new Rectangle(minX, 0, width, minY / 2);
            button.Click += (object btn, EventArgs ev) =>
            {
                SelectMonitor(setupScreenId, setupScreenId);
            };

            tabMonitorSettings.Controls.Add(button);
        }
    }

    private void SelectMonitor(string screenId, string setupScreenId)
    {
        // The form is moved first, so the rebuilt tab marks the new screen as "This monitor".
        Util.moveFormToScreenWithIdentifier(this, screenId);
        LoadMonitorSettingsTab(setupScreenId);
    }

    /// <summary>
    /// Runs only when CheckDragonInstalled reports Dragon present. It creates the four Dragon
    /// ActiveX controls inside a BeginInit/EndInit bracket with their state from the form's
    /// resources and hosts them on tabTrans. It then passes the form handle, the editor handle and
    /// userName to DragonBW.
    /// </summary>
    private void LoadDragon()
    {
        logger.LogDebug("LoadDragon()");

        try
        {
            if (CheckDragonInstalled())
            {
                ArrayList param = new();

                param.Add(Handle.ToInt32());
                param.Add(textControl1.Handle.ToInt32());
                param.Add(userName);

                logger.LogInformation("Loading Dragon....");

                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExaTx));
                this.axDgnEngineControl1 = new AxDNSTools.AxDgnEngineControl();
                this.axDgnDictCustom1 = new AxDNSTools.AxDgnDictCustom();
                this.axDgnMicBtn1 = new AxDNSTools.AxDgnMicBtn();
                this.VCmd = new AxDNSTools.AxDgnVoiceCmd();
                ((System.ComponentModel.ISupportInitialize)(this.axDgnEngineControl1)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.axDgnDictCustom1)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.axDgnMicBtn1)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.VCmd)).BeginInit();
                // 
                // axDgnEngineControl1
                // 
                this.axDgnEngineControl1.Enabled = true;
                this.axDgnEngineControl1.Location = new System.Drawing.Point(91, 649);
                this.axDgnEngineControl1.Name = "axDgnEngineControl1";
                this.axDgnEngineControl1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axDgnEngineControl1.OcxState")));
                this.axDgnEngineControl1.Size = new System.Drawing.Size(16, 15);
                this.axDgnEngineControl1.TabIndex = 30;
                // 
                // axDgnDictCustom1
                // 
                this.axDgnDictCustom1.Enabled = true;
                this.axDgnDictCustom1.Location = new System.Drawing.Point(69, 649);
                this.axDgnDictCustom1.Name = "axDgnDictCustom1";
                this.axDgnDictCustom1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axDgnDictCustom1.OcxState")));
                this.axDgnDictCustom1.Size = new System.Drawing.Size(16, 15);
                this.axDgnDictCustom1.TabIndex = 32;
                this.axDgnDictCustom1.GetChanges += new AxDNSTools._DDgnDictCustomEvents_GetChangesEventHandler(this.axDgnDictCustom1_GetChanges);
                this.axDgnDictCustom1.MakeChanges += new AxDNSTools._DDgnDictCustomEvents_MakeChangesEventHandler(this.axDgnDictCustom1_MakeChanges);
                // 
                // axDgnMicBtn1
                // 
                this.axDgnMicBtn1.Enabled = true;
                this.axDgnMicBtn1.Name = "axDgnMicBtn1";
                this.axDgnMicBtn1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axDgnMicBtn1.OcxState")));
                this.axDgnMicBtn1.Size = new System.Drawing.Size(50, 20);
                this.axDgnMicBtn1.TabIndex = 33;
                // The mic button lines up with lblStatus and sits 25 px left of lblWordCount,
                // anchored bottom-right so it keeps its place beside them when the form resizes.
                axDgnMicBtn1.Top = lblStatus.Top;
                this.axDgnMicBtn1.Left = (lblWordCount.Left) - 25;
                this.axDgnMicBtn1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                this.tabTrans.Controls.Add(this.axDgnMicBtn1);

                // 
                // VCmd
                // 
                this.VCmd.Enabled = true;
                this.VCmd.Location = new System.Drawing.Point(300, 720);
                this.VCmd.Name = "VCmd";
                this.VCmd.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("VCmd.OcxState")));
                this.VCmd.Size = new System.Drawing.Size(16, 15);
                this.VCmd.TabIndex = 23;
                this.tabTrans.Controls.Add(this.VCmd);

                this.tabTrans.Controls.Add(this.axDgnDictCustom1);
                this.tabTrans.Controls.Add(this.axDgnEngineControl1);
                ((System.ComponentModel.ISupportInitialize)(this.axDgnEngineControl1)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.axDgnDictCustom1)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.axDgnMicBtn1)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.VCmd)).EndInit();

                // BackgroundWorker throws if DragonBW is still busy; that lands in the catch below
                // and is logged.
                DragonBW.RunWorkerAsync(param);
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadDragon");
        }
    }

    private static void QuitDragon()
    {
        logger.LogDebug("QuitDragon()");

        // Kills every process whose name contains "natspeak"; kill failures become null and are
        // dropped, and each killed process is waited on for up to TimeoutMillis. ToList is what
        // forces the lazy query to run at all.
        Process[] processes = Process.GetProcesses();
        _ = processes.Where(p => p.ProcessName.Contains("natspeak"))
            .Select(p =>
            {
                try
                {
                    p.Kill();
                    return p;
                }
                catch
                {
                    return null;
                }
            })
            .Where(p => p != null)
            .Select(p => p.WaitForExit(TimeoutMillis))
            .ToList();
    }

    /// <summary>
    /// Case-sensitive substring match on process names, returning at the first hit.
    /// </summary>
    public static bool IsProcessOpen(string name)
    {
        Process[] processes = Process.GetProcesses();
        foreach (Process p in processes)
        {
            if (p.ProcessName.Contains(name))
                return true;
        }
        return false;
    }
    private bool LoadUser(string dragonUser)
    {
        if (LoadSpeakerAndTopic(dragonUser))
            return true;
        return false;
    }

    private void updateStatusLine(string status)
    {
        setLabelTextThreadSafe(lblStatus, status);
    }

    /// <summary>
    /// Selects the given speaker with the entry at index 1 of that speaker's topic list and records
    /// it in dgnSpeakerLoaded. It returns true even when the engine control does not exist yet, and
    /// false only when an exception was logged.
    /// </summary>
    private bool LoadSpeakerAndTopic(string username)
    {
        logger.LogDebug("LoadSpeakerAndTopic({Username})", username);

        try
        {
            if (axDgnEngineControl1 != null)
            {
                logger.LogInformation("setting username as speaker from location {Username}", username);

                axDgnEngineControl1.SpeakerTopicSelect(username, ((DNSTools.IDgnStrings)axDgnEngineControl1.get_Topics(username))[1]);

                dgnSpeakerLoaded = username;
            }
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadSpeakerAndTopic");
            return false;
        }
    }

    /// <summary>
    /// Loads macro commands from the per-user "&lt;userName&gt;-mycommands.xml" in folder. Each
    /// command's name maps to its RTF content, or to its TEXT content when the RTF is empty. When
    /// the file is absent, the API is asked to write it to that path, but myCommands is not filled
    /// during this call.
    /// </summary>
    private void LoadMyCommandsXML()
    {
        logger.LogDebug("LoadMyCommandsXML()");

        try
        {
            myCommandsFile = Path.Combine(folder, userName + "-mycommands.xml");
            if (File.Exists(myCommandsFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(myCommandsFile);
                XmlElement root = doc.DocumentElement;
                if (root != null && root.HasChildNodes)
                {
                    XmlNodeList nodes = root.SelectSingleNode("Commands")?.ChildNodes;
                    // Falls back to Command children directly under the root only when no Commands
                    // element exists.
                    nodes ??= root.SelectNodes("Command");
                    if (nodes != null && nodes.Count > 0)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            // A node without a name attribute or a contents element throws, which
                            // ends the loop in the outer catch and keeps the entries added so far.
                            myCommands.Add(node.Attributes["name"].Value,
                                node.SelectSingleNode("contents/RTF").InnerText == string.Empty ? node.SelectSingleNode("contents/TEXT").InnerText : node.SelectSingleNode("contents/RTF").InnerText);
                        }
                    }
                }
            }
            else
            {
                try
                {
                    api.GetMacroCommands(TranscriptionObj.host_name, TranscriptionObj.user_id, myCommandsFile);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Unable to load macro commands from API");
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to LoadMyCommandsXML");
        }
    }
}
