/*
 * Loads, shows and saves the report text of one study in a WinForms editor, and fills the lists
 * and viewer links around it. LoadTransInfo and LoadTransHeaderInfo fetch merge fields, template
 * settings and merge values through api, build or take the document, run it through mailMerge1 and
 * load the bytes into textControl1. GetText saves the editor back in the format named by
 * TranscriptionObj.text_type, and LoadTransInfo reads that same field to choose a loader. State is
 * shared through fields such as TranscriptionObj, dsMergeFields, dTable, settingsDetails, font,
 * fontsize and namedPipe, so GetMergeFields must run before GetTranscriptionMergeValues uses
 * dsMergeFields. The facility, flag, finding and template lists are filled from server calls, the
 * viewer is driven by messages over a named pipe, and dictation opens on a background worker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using VALDATOR.ExaTrans.WinApp.Common;
using Microsoft.Extensions.Logging;
using TXTextControl;
using TXTextControl.DocumentServer;

namespace VALDATOR.ExaTrans.WinApp {
   public partial class ExaTx : System.Windows.Forms.Form {
      #region Public Methods
      /// <summary>
      /// Applies the report font only while the editor is empty. Once any text is loaded it returns
      /// at once, so a call after LoadTransInfo fills the editor changes nothing. Each later source
      /// overrides the earlier ones: first the XML config's font and font-size, then Common.Options
      /// when UseAppFont is set, then the font_name and font_size entries of nameValueTable.
      /// Nothing is read or applied unless Options.ProvideFont is set.
      /// </summary>
      public void LoadFont() {
         if (textControl1.Text.Length > 0) {
            return;
         }
         logger.LogDebug("LoadFont()");
         try {
            if (Common.Options.ProvideFont) {
               XmlDocument xmldoc = new XmlDocument();
               // The config file is optional. When it is absent, font and fontsize keep their
               // current field values and only the later sources can change them.
               if (File.Exists("c:\\opal\\cfg\\opalviewer.xml")) {
                  xmldoc.Load("c:\\opal\\cfg\\opalviewer.xml");
                  XmlNode xn = xmldoc.SelectSingleNode("opal/style/font");
                  if (xn != null) {
                     font = xmldoc.SelectSingleNode("opal/style/font").InnerText;
                  }
                  xn = xmldoc.SelectSingleNode("opal/style/font-size");
                  // A font-size that Convert.ToSingle cannot parse is logged and skipped, leaving
                  // the previous size, while the font name read just above still counts.
                  try {
                     if (xn != null) {
                        fontsize = Convert.ToSingle(xn.InnerText);
                     }
                  } catch (Exception ex) {
                     logger.LogError(ex, "Unable to LoadFont");
                  }
               }
               // The app's own values count only when they are set: an empty Font, or a FontSize
               // of zero or less, leaves the config value in place. For example, Font "Arial" with
               // FontSize 0 changes the name but keeps the size read from the file.
               if (Common.Options.UseAppFont) {
                  if (!String.IsNullOrEmpty(Common.Options.Font)) {
                     font = Common.Options.Font;
                  }
                  if (Common.Options.FontSize > 0f) {
                     fontsize = Common.Options.FontSize;
                  }
               }
               // The font name goes through Util.DecodeBase64, while the size is taken as plain
               // text. These values win over both the config file and the app options.
               if (!String.IsNullOrEmpty(nameValueTable["font_name"])) {
                  font = Util.DecodeBase64(nameValueTable["font_name"]);
               }
               if (!String.IsNullOrEmpty(nameValueTable["font_size"])) {
                  try {
                     fontsize = Convert.ToSingle(nameValueTable["font_size"]);
                  } catch (Exception ex) {
                     logger.LogError(ex, "Unable to LoadFont");
                  }
               }
               // The size is given in points; the selection takes it multiplied by 20 (twips). For
               // example, 10.5 pt becomes 210 and 12 pt becomes 240. Convert.ToInt32 rounds to the
               // nearest whole number, with halves going to the even number.
               textControl1.Font = new Font(font, fontsize);
               textControl1.Selection.FontName = font;
               textControl1.Selection.FontSize = Convert.ToInt32(fontsize * 20);
            }
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadFont");
         }
      }
      private void LoadAudio() {
         logger.LogDebug("LoadAudio()");
         try {
            // RunWorkerAsync returns at once, and backgroundWorker1_DoWork runs on a pool thread.
            // If the worker is still busy from an earlier call, RunWorkerAsync throws
            // InvalidOperationException, which lands in the catch below and is only logged.
            backgroundWorker1.RunWorkerAsync(xd);
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadAudio");
         }
      }
      /// <summary>
      /// Opens the study's dictation in the player off the UI thread, since OpenDictation waits
      /// for the player's socket.
      /// </summary>
      private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
         logger.LogDebug("backgroundWorker1_DoWork()");
         // An exception from OpenDictation is not caught here. BackgroundWorker passes it to the
         // RunWorkerCompleted event as its Error instead of letting it escape the thread.
         OpenDictation();
      }
      /// <summary>
      /// The editor's report in the study's text_type: TX plain text, RT RTF, PD Base64
      /// WordprocessingML, HT HTML. Any other type is saved as RTF and the type becomes RT, so
      /// detected content goes back in a known format.
      /// </summary>
      private string GetText() {
         string data;
         switch (TranscriptionObj.text_type) {
            case "TX":
               textControl1.Save(out data, StringStreamType.PlainText, new SaveSettings());
               break;
            case "PD":
               // WordprocessingML is binary, so it is Base64-encoded to travel as a string. The
               // "PD" case in LoadTransInfo decodes it back before loading.
               textControl1.Save(out byte[] bytes, BinaryStreamType.WordprocessingML, new SaveSettings());
               data = Convert.ToBase64String(bytes);
               break;
            case "HT":
               textControl1.Save(out data, StringStreamType.HTMLFormat, new SaveSettings());
               break;
            default:
               textControl1.Save(out data, StringStreamType.RichTextFormat, new SaveSettings());
               // Changing text_type here matters to the next LoadTransInfo, which then reads the
               // saved RTF through its "RT" case rather than the content checks in its default
               // branch.
               TranscriptionObj.text_type = "RT";
               break;
         }
         return data;
      }
      /// <summary>
      /// Pulls the page header and footer from the reportFormat endpoint and loads them into the
      /// editor's current section, leaving the body alone. The request URL is the form's url with
      /// the segment "cmd/" plus nameValueTable[0] swapped for "reportFormat/" plus studyID; if
      /// that segment is not in url, Replace leaves the URL unchanged. Only the first template in
      /// the response is used, and an empty list throws into the catch, where it is logged.
      /// </summary>
      public void LoadReportTemplate() {
         logger.LogInformation("LoadReportTemplate()");
         try {
            DateTime timeStart = DateTime.Now;
            logger.LogTrace("LoadReportTemplate() Begin: {TimeStart}", timeStart);
            JSONResponse<ReportTemplate> jsonResp = JSONParser.JsonToObj<JSONResponse<ReportTemplate>>(RemoteCall.Send(url.Replace("cmd/" + nameValueTable[0], "reportFormat/" + studyID), "", "GET", TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie));
            if (jsonResp != null && jsonResp.Response != null) {
               LoadSettings loadSettings = new LoadSettings();
               loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;
               loadSettings.ApplicationFieldTypeNames = new String[] { "MERGEFIELD" };
               Section section = textControl1.Sections.GetItem();
               HeaderFooter header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
               HeaderFooter footer = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
               // A section may lack a header or footer, so one is added first to give the RTF a
               // place to load. The item is then fetched again because the return value of Add is
               // discarded.
               if (header == null) {
                  _ = section.HeadersAndFooters.Add(HeaderFooterType.Header);
                  header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
               }
               if (footer == null) {
                  _ = section.HeadersAndFooters.Add(HeaderFooterType.Footer);
                  footer = section.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
               }
               header.Selection.Load(jsonResp.Response[0].PageHeader, StringStreamType.RichTextFormat);
               footer.Selection.Load(jsonResp.Response[0].PageFooter, StringStreamType.RichTextFormat);
            }
            DateTime timeEnd = DateTime.Now;
            logger.LogTrace("LoadReportTemplate() End {TimeEnd}", timeEnd);
            logger.LogTrace("Elapsed - {TimeElapsed}", timeEnd - timeStart);
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadReportTemplate");
         }
      }
      private void LoadFacilities() {
         logger.LogDebug("LoadFacilities()");
         // There is no try/catch here, so a failed call or parse propagates to the caller. Items
         // are added directly rather than bound, so each call appends to what the combo already
         // holds, and a null response adds nothing.
         JSONResponse<Facilities> jsonResp = JSONParser.JsonToObj<JSONResponse<Facilities>>(RemoteCall.Send(url.Replace("cmd", "facilities"), "", "GET", TranscriptionObj.csrfToken, TranscriptionObj.csrfCookie));
         cmbFacility.DisplayMember = "Name";
         cmbFacility.ValueMember = "ID";
         if (jsonResp != null && jsonResp.Response != null) {
            foreach (Facilities f in jsonResp.Response) {
               TemplateListItem templateListItem = new TemplateListItem(f.id.ToString(), f.facility_name, "", null, null);
               _ = cmbFacility.Items.Add(templateListItem);
            }
         }
      }
      private void GetViewerToolsConfig(String modality) {
         logger.LogDebug("GetViewerToolsConfig({Modality})", modality);
         // The whole shortcut list is fetched on each call and kept in ExaTranskeyShortcuts, and
         // KeyShortcutControl gets a single entry from it.
         ExaTranskeyShortcuts = api.getViewerToolsConfig(TranscriptionObj.host_name, TranscriptionObj.user_id);
         List<KeyShortcutControls> selectedShortcuts = new List<KeyShortcutControls>();
         selectedShortcuts = ExaTranskeyShortcuts.Where(shortcut => shortcut.modality == modality).ToList();
         // The modality match is exact and case-sensitive, while the fallback compares "all"
         // case-insensitively. For example, modality "CT" with no "CT" entry picks the first entry
         // whose modality is "All" or "ALL". If that search also finds nothing, KeyShortcutControl
         // keeps its previous value.
         if (String.IsNullOrEmpty(modality) || selectedShortcuts.Count == 0) {
            selectedShortcuts = ExaTranskeyShortcuts.Where(shortcut => shortcut.modality.ToLower() == "all").ToList();
         }
         KeyShortcutControl = selectedShortcuts.Count > 0
             ? selectedShortcuts[0]
             : KeyShortcutControl;
      }
      private void LoadFlags() {
         logger.LogDebug("LoadFlags()");
         try {
            List<TemplateListItem> flags = new List<TemplateListItem>();
            // DataSource is cleared before Items.Clear because WinForms does not let the Items
            // collection change while a data source is bound. The list is then filled item by
            // item, unbound.
            ccb.DataSource = null;
            ccb.Items.Clear();
            ccb.Text = "";
            // Options.GetAllFlags chooses between every flag of the company and only the flags
            // tied to this study and session.
            if (Common.Options.GetAllFlags) {
               flags = api.GetAllFlags(TranscriptionObj.host_name, TranscriptionObj.company_id);
            } else {
               flags = api.GetAllFlagsForStudy(TranscriptionObj.host_name, TranscriptionObj.study_id, TranscriptionObj.session_id);
            }

            for (int i = 0; i < flags.Count; i++) {
               // Each flag Id must convert to an int. One that does not throws, the catch logs it,
               // and the combo keeps the items added before it, with no DisplayMember set.
               CCBoxItem cb_item = new CCBoxItem(flags[i].Name, Convert.ToInt32(flags[i].Id));
               _ = ccb.Items.Add(cb_item);
            }

            ccb.DisplayMember = "Name";
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadFlags");
         }
      }

      private void ccb_DropDownClosed(object sender, EventArgs e) {
         logger.LogDebug("ccb_DropDownClosed()");
         string multiFlags = string.Empty;

         // Checked flag values are joined with a comma and a space, so values 3 and 7 give "3, 7",
         // and no checked items give an empty string. The update is sent on every close, whether
         // or not anything changed, and its result is discarded.
         foreach (CCBoxItem item in ccb.CheckedItems) {
            multiFlags = multiFlags == "" ? item.Value.ToString() : multiFlags + ", " + item.Value.ToString();
         }
         _ = api.UpdateStudyFlag(TranscriptionObj.host_name, TranscriptionObj.study_id, TranscriptionObj.company_id, TranscriptionObj.user_id, TranscriptionObj.order_id, TranscriptionObj.patient_id, multiFlags, TranscriptionObj.session_id);
      }

      private void LoadFindings() {
         logger.LogDebug("LoadFindings()");
         try {
            logger.LogInformation("Loading Findings...");
            List<TemplateListItem> templates = new List<TemplateListItem>();
            // The old binding is dropped first so that Items.Clear is allowed, and binding the new
            // list then replaces the contents in one step. A failed fetch leaves the combo empty.
            cmbFindings.DataSource = null;
            cmbFindings.Items.Clear();
            templates = api.GetAllFindings(TranscriptionObj.host_name, TranscriptionObj.company_id);
            cmbFindings.DataSource = templates;
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadFindings");
         }
      }

      /// <summary>
      /// The cbAllTemplate check box chooses the source. When it is checked, the list holds every
      /// report template for the company and user; otherwise it holds the list that
      /// GetTransTemplatesByModalityBP returns for the study. SetMacroCommands runs after each
      /// rebind but is skipped when loading throws, and the combo is then left empty.
      /// </summary>
      private void LoadTemplates(ComboBox cmbToLoad) {
         logger.LogDebug("LoadTemplates({ComboBox})", cmbToLoad.Name);
         try {
            cmbToLoad.DataSource = null;
            cmbToLoad.Items.Clear();
            List<TemplateListItem> templates;
            if (cbAllTemplate.Checked) {
               templates = api.GetAllReportTemplates(TranscriptionObj.host_name, TranscriptionObj.company_id, TranscriptionObj.user_id, true);
            } else {
               templates = api.GetTransTemplatesByModalityBP(TranscriptionObj.host_name, TranscriptionObj.company_id, TranscriptionObj.study_id, TranscriptionObj.user_id);
            }
            cmbToLoad.DataSource = templates;
            SetMacroCommands();

         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadTemplates");
         }
      }
      public void CloseViewer() {
         logger.LogDebug("CloseViewer()");
         try {
            // The quit message goes out only when a pipe name is known. The name is cut down to
            // its last backslash and what follows, the same trim LaunchViewer applies. Clearing
            // namedPipe afterwards makes a second call send nothing, and StopEvent runs unless an
            // earlier step throws.
            if (namedPipe.Length > 0) {
               namedPipe = namedPipe.Substring(namedPipe.LastIndexOf("\\"));
               NamedPipe np = new NamedPipe(namedPipe);
               np.SendMessage("quit");
            }
            namedPipe = string.Empty;
            StopEvent();
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to CloseViewer");
         }
      }
      /// <summary>
      /// Tells the running viewer, over the named pipe, to open the study's file list. The crypt-id
      /// comes from the opal/study/crypt-id node of the given XML; a missing node throws, is
      /// logged, and nothing is sent.
      /// </summary>
      private void LaunchViewer(String xml) {
         logger.LogDebug("LaunchViewer({Xml})", xml);
         try {
            XmlDocument result = new XmlDocument();
            result.LoadXml(xml);
            String cryptedId = result.SelectSingleNode("opal/study/crypt-id").InnerText;
            // The part of sPage before any "?", with "Transprocessor.aspx" removed, gives the
            // page's folder; for example, "reports/Transprocessor.aspx?id=5" becomes "reports/".
            // The viewer URL is then built from the opal scheme, sProtocol, "@", sServer, ":",
            // sPort, "/", that folder, and the FileListHandler.ashx path with the STUDYID query.
            String[] pageParts = sPage.Split('?');
            pageParts[0] = pageParts[0].Replace("Transprocessor.aspx", "");
            String fileListHandler = "FileListHandler.ashx?STUDYID=" + cryptedId;
            String viewerurl = "opal://" + sProtocol + "@" + sServer + ":" + sPort + "/" + pageParts[0] + fileListHandler;
            logger.LogDebug("Viewerurl: {Url}", viewerurl);
            // The trimmed name is stored back, and trimming it again does no harm. A name such as
            // \\.\pipe\viewer becomes \viewer, and trimming \viewer finds the backslash at index 0
            // and leaves it as it is, so CloseViewer can trim the same field again.
            namedPipe = namedPipe.Substring(namedPipe.LastIndexOf("\\"));
            NamedPipe np = new NamedPipe(namedPipe);
            np.SendMessage("open " + viewerurl);
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LaunchViewer");
         }
      }

      /// <summary>
      /// Fetches the merge field list into dsMergeFields, which LoadTransInfo and
      /// LoadTransHeaderInfo then pass to GetTranscriptionMergeValues. The two null checks only log
      /// a hint: the call still runs, and a null then throws into the catch. On any failure,
      /// dsMergeFields keeps whatever it held before.
      /// </summary>
      public void GetMergeFields() {
         logger.LogDebug("GetMergeFields()");
         try {
            if (api == null) {
               logger.LogInformation("api");
            }
            if (TranscriptionObj == null) {
               logger.LogInformation("transobj");
            }
            dsMergeFields = api.GetMergeFields(restUrl, TranscriptionObj.order_id, TranscriptionObj.study_id, TranscriptionObj.company_id, TranscriptionObj.patient_id);
            dsMergeFields.DataSetName = "MergeFields";
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to GetMergeFields");
         }
      }

      #endregion Public Methods

      #region Private Methods
      /// <summary>
      /// Builds the report off-screen in a ServerTextControl, merges field values into it, and
      /// loads the result into textControl1. It has two modes. With facilityTemplateReload, the
      /// current editor text is kept through GetText and the report format settings come from the
      /// facility template. Otherwise the first Trans supplies the text, ids and type, and merge
      /// fields and template settings are fetched for the study. bTxChanged starts false and is set
      /// only when the text type has to be detected from the content.
      /// </summary>
      private void LoadTransInfo(List<Trans> txList, bool facilityTemplateReload = false, String facilityTemplate = null) {
         logger.LogDebug("LoadTransInfo(txList, {FacilityTemplateReload}, {FacilityTemplate})", facilityTemplateReload, facilityTemplate);
         string trans_data = string.Empty;
         bTxChanged = false;

         try {
            // This path skips GetMergeFields, so the dsMergeFields from the previous load is
            // reused. GetText may also set text_type to "RT", which decides the loading case used
            // below.
            if (facilityTemplateReload) {
               this.isApprove = false;
               trans_data = GetText();
               this.settingsDetails = this.api.GetReportFormatSettings(facilityTemplate);
            } else {
               if (txList != null && txList.Count > 0) {
                  Trans tx = txList[0];
                  if (tx != null) {
                     trans_data = tx.transcription_data;
                     TranscriptionObj.transcription_id = tx.transcription_id;
                     TranscriptionObj.text_type = tx.text_type;
                     // addendum_no is taken only when more than one transcription came back; with
                     // a single one it keeps its earlier value.
                     if (txList.Count > 1) {
                        TranscriptionObj.addendum_no = tx.addendum_no;
                     }
                  }
               }
               GetMergeFields();
               settingsDetails = api.GetReportTemplateSettings(restUrl, TranscriptionObj.study_id, TranscriptionObj.session_id);
            }
            this.dTable = this.api.GetTranscriptionMergeValues(this.dsMergeFields, this.restUrl, this.TranscriptionObj.study_id, this.TranscriptionObj.order_id, this.TranscriptionObj.patient_id, this.TranscriptionObj.company_id);
            // Only the first row is read. If the column is present but the table has no rows, the
            // indexer throws and the whole load ends in the outer catch.
            TranscriptionObj.localeDateFormat = dTable.Columns.Contains("localeDateFormat") ? dTable.Rows[0]["localeDateFormat"].ToString() : string.Empty;
            string header = String.Empty;
            string footer = String.Empty;
            double marginDefaults = 2.54;
            // The ServerTextControl lives only within this using block, so the document is saved
            // to bytes before the control is disposed.
            using (ServerTextControl tx = new ServerTextControl()) {
               byte[] img = null;
               tx.Font = new Font(font, fontsize);
               LoadSettings loadSettings = new LoadSettings();
               loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;
               SaveSettings saveSettings = new SaveSettings();
               saveSettings.DocumentAccessPermissions = DocumentAccessPermissions.AllPermissions;

               PageMargins pageMargins = new PageMargins();
               // The document is created and filled only when the settings table has at least one
               // row and one column. The header, footer, body and margins all depend on this.
               if (settingsDetails.Rows.Count > 0 && settingsDetails.Columns.Count > 0) {
                  DataColumnCollection dataColumns = settingsDetails.Columns;

                  // Helper functions to get the value from settingsDetails
                  Func<string, string, string> safeGetString = (key, defaultValue) => {
                     if (dataColumns.Contains(key)) {
                        try {
                           var value = settingsDetails.Rows[0][key];
                           return value == null ? defaultValue : Convert.ToString(value);
                        } catch {
                           return defaultValue;
                        }
                     }
                     return defaultValue;
                  };

                  Func<string, bool, bool> safeGetBool = (key, defaultValue) => {
                     if (dataColumns.Contains(key)) {
                        try {
                           var value = settingsDetails.Rows[0][key];
                           return value == null ? defaultValue : Convert.ToBoolean(value);
                        } catch {
                           return defaultValue;
                        }
                     }
                     return defaultValue;
                  };

                  Func<string, double, double> safeGetDouble = (key, defaultValue) => {
                     if (dataColumns.Contains(key)) {
                        try {
                           var value = settingsDetails.Rows[0][key];
                           return value == null ? defaultValue : Convert.ToDouble(value);
                        } catch {
                           return defaultValue;
                        }
                     }
                     return defaultValue;
                  };

                  // Load the report template as a mail merge doc that displays as merge fields or value depending on MERGE Values.
                  //Populate values and flags based on settings. Fields default to empty and disabled if there is a read error. 

                  //There are currently two header, two footers. We will retain for future potential use. 
                  _ = safeGetString("reportHeader", string.Empty);
                  _ = safeGetString("reportFooter", string.Empty);
                  _ = safeGetBool("reportFooterEnabled", false);
                  _ = safeGetBool("pageHeaderEnabled", false);
                  _ = safeGetBool("pageFooterEnabled", false);
                  _ = safeGetBool("reportHeaderEnabled", false);

                  //Header and Footer appear to be the only ones currently used. 
                  header = safeGetString("pageHeader", string.Empty);
                  footer = safeGetString("pageFooter", string.Empty);

                  // Each missing or unreadable margin falls back to 2.54 on its own, so a table
                  // with only margin_top set keeps 2.54 for the other three.
                  pageMargins.Left = safeGetDouble("margin_left", marginDefaults);
                  pageMargins.Right = safeGetDouble("margin_right", marginDefaults);
                  pageMargins.Top = safeGetDouble("margin_top", marginDefaults);
                  pageMargins.Bottom = safeGetDouble("margin_bottom", marginDefaults);

                  // Ensure document is set and loaded
                  while (!tx.Create()) { }

                  _ = tx.Sections[tx.Pages];


                  // Non-empty text is loaded according to its stated type. A "PD" value that
                  // decodes to zero bytes leaves the document empty, and an "HT" value first has
                  // its style margins rewritten by UpdateStyleTag.
                  if (!String.IsNullOrEmpty(trans_data)) {
                     switch (TranscriptionObj.text_type) {
                        case "TX":
                           tx.Load(trans_data, StringStreamType.PlainText, loadSettings);
                           break;
                        case "RT":
                           tx.Load(trans_data, StringStreamType.RichTextFormat, loadSettings);
                           break;
                        case "PD":
                           byte[] data = Convert.FromBase64String(trans_data);
                           if (data.Length > 0) {
                              tx.Load(data, BinaryStreamType.WordprocessingML, loadSettings);
                           }
                           break;
                        case "HT":
                           trans_data = UpdateStyleTag(trans_data);
                           tx.Load(trans_data, StringStreamType.HTMLFormat, loadSettings);
                           break;
                        default:

                           // An unknown type is detected from the content: "{\rtf1" anywhere means
                           // RTF; otherwise any "<" followed later by ">" means HTML; otherwise
                           // the text is plain. For example, "<p>Hi</p>" loads as HTML and "a < b"
                           // loads as plain text. bTxChanged is set so the report counts as
                           // changed, and GetText will later save it as RT.
                           Regex regex = new Regex("<[^>]+>");
                           // test content-type
                           if (trans_data.Contains("{\\rtf1")) {
                              tx.Load(trans_data, StringStreamType.RichTextFormat, loadSettings);
                           } else if (regex.IsMatch(trans_data)) {
                              tx.Load(trans_data, StringStreamType.HTMLFormat, loadSettings);
                           } else {
                              tx.Load(trans_data, StringStreamType.PlainText, loadSettings);
                           }
                           bTxChanged = true;
                           break;
                     }
                  } else if (trans_data == "" && TranscriptionObj.study_status == "UNR" && this.cmbTemplate.Items.Count != 2) {
                     if (Common.Options.IncludeUnderscore) {
                        tx.Selection.Text = "[]";
                     } else {
                        tx.Select(0, 0);
                     }
                  } else if (trans_data == "" && TranscriptionObj.study_status != "UNR") {
                     if (Common.Options.IncludeUnderscore) {
                        tx.Selection.Text = "[]";
                     } else {
                        tx.Select(0, 0);
                     }
                  }

                  // Section 1 gets a header and a footer. Each is added, fetched again, unlinked
                  // from any previous section and deactivated, and the settings' RTF, when not
                  // empty, is loaded into it.
                  Section sec = tx.Sections[1];
                  HeaderFooter hPage = sec.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                  _ = sec.HeadersAndFooters.Add(HeaderFooterType.Header);
                  hPage = sec.HeadersAndFooters.GetItem(HeaderFooterType.Header);
                  sec.HeadersAndFooters.GetItem(HeaderFooterType.Header).ConnectedToPrevious = false;
                  hPage.Deactivate();

                  //Header
                  if (!String.IsNullOrEmpty(header)) {
                     // Load the page header into the document
                     hPage.Selection.Load(header, StringStreamType.RichTextFormat, loadSettings);
                  }
                  hPage.ConnectedToPrevious = false;

                  HeaderFooter fPage = sec.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                  _ = sec.HeadersAndFooters.Add(HeaderFooterType.Footer);
                  fPage = sec.HeadersAndFooters.GetItem(HeaderFooterType.Footer);
                  sec.HeadersAndFooters.GetItem(HeaderFooterType.Footer).ConnectedToPrevious = false;
                  fPage.Deactivate();

                  if (!String.IsNullOrEmpty(footer)) {
                     // Load the page footer into the document
                     fPage.Selection.Load(footer, StringStreamType.RichTextFormat, loadSettings);
                  }
                  fPage.ConnectedToPrevious = false;
               }

               // Convert the document to binary
               tx.Save(out img, BinaryStreamType.InternalUnicodeFormat, saveSettings);

               // Create the mail merge
               try {
                  // The document saved above becomes the mail merge template. dateFormat receives
                  // dTable before Merge fills the fields from it, and the merged result is saved
                  // to bytes again.
                  this.mailMerge1.LoadTemplateFromMemory(img, TXTextControl.DocumentServer.FileFormat.InternalUnicodeFormat);
                  this.dateFormat(this.dTable);
                  this.mailMerge1.Merge(this.dTable);

                  this.mailMerge1.SaveDocumentToMemory(out img, BinaryStreamType.InternalUnicodeFormat, saveSettings);

                  //wait for the textcontrol form to be initialized
                  while (!this.textControl1.Created) { }

                  // The merged document is kept in the temp folder, which every machine has.
                  File.WriteAllBytes(Path.Combine(Path.GetTempPath(), "datcontent.bin"), img);
                  // The editor takes the merged bytes in the internal format. The page unit is set
                  // to inches before the margins are applied, and ClearUndo keeps the load itself
                  // out of the undo history.
                  this.textControl1.Load(img, BinaryStreamType.InternalUnicodeFormat);

                  this.textControl1.PageUnit = MeasuringUnit.Inch;
                  this.textControl1.PageMargins = pageMargins;
                  this.textControl1.ClearUndo();
               } catch (Exception ex) {
                  logger.LogError(ex, "Unable to LoadTransInfo");
               }

               // LoadFont returns at once when the editor has text, so this call sets the font
               // only when the merged report came out empty. Approved studies are skipped
               // entirely.
               if (studyStatus != "APPROVED" && studyStatus != "APP") {
                  LoadFont();
               }
               if (trans_data == ""
                       && TranscriptionObj.study_status == "UNR" && this.cmbTemplate.Items.Count == 2) {
                  // For an unread study with no text and exactly two template entries, the entry
                  // at index 1 is selected by its exact name.
                  TemplateListItem tli = (TemplateListItem)this.cmbTemplate.Items[1];
                  this.cmbTemplate.SelectedIndex = this.cmbTemplate.FindStringExact(tli.Name);
                  tx.Selection.Text = textControl1.Text;
               }
            }
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadTransInfo");
         }
      }

      /// <summary>
      /// Rewrites zero-margin rules inside the first &lt;style&gt;...&lt;/style&gt; block to
      /// "margin: 0px;". For example, "&lt;style&gt;p{margin:0;}&lt;/style&gt;" becomes
      /// "&lt;style&gt;p{margin: 0px;}&lt;/style&gt;". The search is case-sensitive, so
      /// "&lt;STYLE&gt;" is not touched. Null or empty input is returned as it is.
      /// </summary>
      public string UpdateStyleTag(string trans_data) {
         try {
            if (!String.IsNullOrEmpty(trans_data)) {
               // Header and Footer show incorrectly - update margin CSS properties.
               String[] matchMargins = new String[] { "margin:0;", "margin: 0;", "margin: 0 0 0 0;" };
               string replaceMargins = "margin: 0px;";
               string startTag = "<style>";
               int startTagPosition = trans_data.IndexOf(startTag);
               int endTagPosition = trans_data.IndexOf("</style>");
               // A "</style>" found before "<style>" gives Substring a negative length. That
               // throws before any change is made, so the catch logs it and the input is returned
               // as it was.
               if (startTagPosition >= 0 && endTagPosition > 0) {
                  startTagPosition += startTag.Length;
                  string styleContent = trans_data.Substring(startTagPosition, endTagPosition - startTagPosition);
                  int styleLength = styleContent.Length;
                  if (!String.IsNullOrEmpty(styleContent)) {
                     // A replacement cannot match again: "margin: 0px;" does not contain "margin:
                     // 0;" because of the "px". styleLength is updated after each rewrite so the
                     // next Remove cuts exactly the block just inserted.
                     foreach (String match in matchMargins) {
                        if (styleContent.Contains(match)) {
                           styleContent = styleContent.Replace(match, replaceMargins);
                           StringBuilder sb = new StringBuilder(trans_data);
                           _ = sb.Remove(startTagPosition, styleLength);
                           _ = sb.Insert(startTagPosition, styleContent);
                           trans_data = sb.ToString();
                           styleLength = styleContent.Length;
                           logger.LogInformation("UpdateStyleTag");
                        }

                     }
                  }
               }
            }
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to UpdateStyleTag()");
         }
         return trans_data;
      }


      /// <summary>
      /// Rebuilds only the page header of the live editor. Merge fields, template settings and
      /// merge values are fetched fresh, the header is replaced by the settings' pageHeader RTF,
      /// and the whole editor content is run through mailMerge1 and loaded back. The footer is left
      /// as it was, and nothing after the fetches happens when the settings table is empty.
      /// </summary>
      public void LoadTransHeaderInfo() {
         bTxChanged = false;

         try {
            GetMergeFields();
            settingsDetails = api.GetReportTemplateSettings(restUrl, TranscriptionObj.study_id, TranscriptionObj.session_id);
            dTable = api.GetTranscriptionMergeValues(dsMergeFields, restUrl, TranscriptionObj.study_id, TranscriptionObj.order_id, TranscriptionObj.patient_id, TranscriptionObj.company_id);
            string headerFooter = string.Empty;
            byte[] img = null;
            textControl1.Font = new Font(font, fontsize);

            LoadSettings loadSettings = new LoadSettings();
            loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;
            SaveSettings saveSettings = new SaveSettings {
               DocumentAccessPermissions = DocumentAccessPermissions.AllPermissions
            };
            PageMargins pageMargins = new PageMargins();
            if (settingsDetails.Rows.Count > 0 && settingsDetails.Columns.Count > 0) {
               DataColumnCollection dataColumns = settingsDetails.Columns;

               if (dataColumns.Contains("pageHeader")) {
                  // A DBNull pageHeader is not null, and ToString turns it into "", so no header
                  // RTF is loaded for it.
                  headerFooter = settingsDetails.Rows[0]["pageHeader"] == null ? string.Empty : settingsDetails.Rows[0]["pageHeader"].ToString();
               }

               // The margins are read as LoadTransInfo reads them: 2.54 for one missing or unreadable.
               Func<string, double> margin = key => {
                  try {
                     return dataColumns.Contains(key) && settingsDetails.Rows[0][key] != null ? Convert.ToDouble(settingsDetails.Rows[0][key]) : 2.54;
                  } catch {
                     return 2.54;
                  }
               };
               pageMargins.Left = margin("margin_left");
               pageMargins.Right = margin("margin_right");
               pageMargins.Top = margin("margin_top");
               pageMargins.Bottom = margin("margin_bottom");

               loadSettings.ApplicationFieldFormat = ApplicationFieldFormat.MSWord;
               loadSettings.ApplicationFieldTypeNames = new String[] { "MERGEFIELD" };
               // An existing header is removed and added anew so its old text does not remain; a
               // missing header is simply added.
               Section section = textControl1.Sections.GetItem();
               HeaderFooter header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
               if (header == null) {
                  _ = section.HeadersAndFooters.Add(HeaderFooterType.Header);
                  header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
               } else {
                  _ = section.HeadersAndFooters.Remove(HeaderFooterType.Header);
                  _ = section.HeadersAndFooters.Add(HeaderFooterType.Header);
                  header = section.HeadersAndFooters.GetItem(HeaderFooterType.Header);
               }

               if (headerFooter != "") {
                  header.Selection.Load(headerFooter, StringStreamType.RichTextFormat, loadSettings);
               }
               header.ConnectedToPrevious = false;

               // The editor's current content, including the new header, becomes the mail merge
               // template, so merge fields in the body are filled as well.
               textControl1.Save(out img, BinaryStreamType.InternalUnicodeFormat, saveSettings);
               try {
                  this.mailMerge1.LoadTemplateFromMemory(img, TXTextControl.DocumentServer.FileFormat.InternalUnicodeFormat);
                  this.dateFormat(this.dTable);
                  this.mailMerge1.Merge(this.dTable);
                  this.mailMerge1.SaveDocumentToMemory(out img, BinaryStreamType.InternalUnicodeFormat, saveSettings);

                  //wait for the textcontrol form to be initialized
                  while (!this.textControl1.Created) {
                     // Application.DoEvents handles pending window messages while waiting for the
                     // editor to report that it has been created.
                     Application.DoEvents();
                  }

                  this.textControl1.Load(img, BinaryStreamType.InternalUnicodeFormat);
                  this.textControl1.PageUnit = MeasuringUnit.Inch;
                  this.textControl1.PageMargins = pageMargins;
                  this.textControl1.ClearUndo();
               } catch (Exception ex) {
                  logger.LogError(ex, "Unable to LoadTransHeaderInfo()");
               }
            }
         } catch (Exception ex) {
            logger.LogError(ex, "Unable to LoadTransHeaderInfo()");
         }
      }
      /// <summary>
      /// Copies the string's UTF-16 code units byte for byte, two bytes per char in the machine's
      /// byte order, with no encoder; on a little-endian machine "AB" gives 41 00 42 00. A null
      /// string gets through the log call and then throws on str.Length. Being static, the method
      /// can use logger only because that field is static too.
      /// </summary>
      public static byte[] GetBytes(string str) {
         logger.LogDebug("GetBytes({str})", str);
         byte[] bytes = new byte[str.Length * sizeof(char)];
         System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
         return bytes;
      }
      #endregion Private Methods
   }
}
