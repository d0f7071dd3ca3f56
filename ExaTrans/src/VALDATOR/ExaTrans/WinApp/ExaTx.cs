/*
 * Hosts a transcription editor for one study. On load it fills the spell checker from dictionary
 * files, reads study details from the launch URL and starts at most one dictation back end, in a
 * fixed order of preference. If the URL cannot be set up, the process exits. A separate dictation
 * player process is driven over a websocket held in sh: OpenDictation must create it before Play,
 * Stop, Forward, Rewind, Pause or seeking can reach the player, and sh_pMsgRecvd reflects the
 * player's replies in the controls. StartAudio and StopAudio share _waveSource and _buffer to
 * capture 16 kHz mono microphone audio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using AxDNSTools;
using AxLordeTro;
using DNSTools;
using FDLink;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic;
using Microsoft.Web.WebView2.Core;
using MetroFramework.Components;
using Nuance.SpeechAnywhere;
using Nuance.SpeechAnywhere.Custom;
using Nuance.SpeechAnywhere.Events;
using Nuance.SpeechAnywhere.Enumerators;
using NAudio.Wave;
using Newtonsoft.Json;
using RestSharp;
using TXTextControl;
using TXTextControl.Proofing;
using WebSocketSharp;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Controls;
using VALDATOR.ExaTrans.WinApp.Dragon360;
using VALDATOR.ExaTrans.WinApp.Exa;
using VALDATOR.ExaTrans.WinApp.Extensions;
using VALDATOR.ExaTrans.WinApp.Microphones;
using VALDATOR.ExaTrans.WinApp.MModalWin32;
using VALDATOR.ExaTrans.WinApp.UserSettings;
using VALDATOR.ExaTrans.WinApp.Models;

namespace VALDATOR.ExaTrans.WinApp;

public partial class ExaTx : Form
{
	private SocketHandler sh;

	public string rawUrl = string.Empty;

	private string sProtocol = string.Empty;

	private string sServer = string.Empty;

	private string sPort = string.Empty;

	private string sPage = string.Empty;

	public string url = string.Empty;

	private string studyStatus = string.Empty;

	private string cryptStudyID = string.Empty;

	private string patientID = string.Empty;

	private string studyID = string.Empty;

	private string txTransText = string.Empty;

	private string txTransPlainText = string.Empty;

	private string facilityID = string.Empty;

	private string refPhyID = "0";

	private string spID = "0";

	private string postData = string.Empty;

	private string prevAutoSaveText = string.Empty;

	private string dic = "C:\\Zalviria\\Exa\\trans\\bin\\medspell.txd";

	private string font = "";

	private float fontsize = 12f;

	private NameValueCollection nameValueTable = new NameValueCollection();

	private string userName = string.Empty;

	private string pwd = string.Empty;

	private string uid = string.Empty;

	private string mp3url = string.Empty;

	private string namedPipe = string.Empty;

	private string dgnSpeakerLoaded = string.Empty;

	public string culture = string.Empty;

	public string defaultTransTab = "Transcription";

	private bool playerRunning;

	private long audioBytesSent;

	private readonly UserSettings.UserSettings userSettings = new UserSettings.UserSettings();

	public int oldSelStart = -1;

	public string DEF_NEXT_VARIABLE = "";

	public ApiCalls api = new ApiCalls();

	public DataSet dsMergeFields = new DataSet();

	public string restUrl = string.Empty;

	public Trans TranscriptionObj = new Trans();

	public string company_code = string.Empty;

	public long user_id = -1L;

	private ExaClient exaApi;

	private Theme theme;

	public DataTable settingsDetails = new DataTable();

	public DataTable dTable = new DataTable();

	private XmlDocument xd;

	private int addendStatus;

	private int trans_row_id;

	private bool isAddendum;

	private bool doAutoSave;

	private AxGalvavikMMC axGalvavikMMC1;

	private bool playerAdded;

	public int DPIX = 15;

	public TXTextControl.Selection syncSelection = new TXTextControl.Selection();

	private string[] cannotTranscribe = new string[10] { "inc", "ord", "sch", "chi", "cho", "ts", "ts", "can", "rsch", "del" };

	private UserDictionary userDic;

	private Hashtable htAutoCorrect;

	private bool bActionKeys;

	private string folder = string.Empty;

	private string myCommandsFile = string.Empty;

	private string[] mergeFieldList = new string[14]
	{
		"VitalSigns", "FollowUps", "FamilyHealthHistory", "Immunizations", "LabResults", "Medications", "Problems", "Referrals", "PreLabResults", "Allergies",
		"CPTNamesTabular", "CPTCodesTabular", "ProcedureCodesTabular", "ProcedureNamesTabular"
	};

	private string accession_no;

	private bool bTxChanged;

	private SplashScreen splashScreen;

	private bool bIsDragonEnabled;

	private bool bIsMModalEnabled;

	public AxDgnEngineControl axDgnEngineControl1;

	private AxDgnDictCustom axDgnDictCustom1;

	private AxDgnMicBtn axDgnMicBtn1;

	public AxDgnVoiceCmd VCmd;

	private IDgnVoiceMenu VMenu;

	private bool grpIsTrans;

	private bool grpIsPreread;

	private int lagTime;

	private int canRecord;

	private bool bDgnUserLoaded;

	private bool bDgnInstalled;

	public bool allTemplatesLoaded;

	public bool isVersionChecked;

	public bool needsUpdate;

	public bool bPrelimStatus;

	private Screen startScreen;

	public bool bScreenPosSet;

	public bool bNoPriorReports;

	public bool bNotesExist;

	public int oldSelLength;

	public int WordCount;

	public int CharCount;

	public bool isApprove;

	public bool bProcessAutoSave;

	public static bool bAppActive;

	public bool dragAction;

	private static InputPosition ipos;

	private bool isDragon;

	private bool isNVoq;

	private bool isMicDisabled;

	private string nVoqDomainUrl = string.Empty;

	private string nVoqServiceUrl = string.Empty;

	private string nVoqUserName = string.Empty;

	private string nVoqPassword = string.Empty;

	/// <summary>
	/// Ten seconds; the longest OpenDictation waits for the player's websocket to open.
	/// </summary>
	private const int TimeoutMillis = 10000;

	private WebSocketSharp.WebSocket _webSocket;

	private WaveInEvent _waveSource;

	private AutoResetEvent _signalConnected = new AutoResetEvent(false);

	private AutoResetEvent _signalRecordingStopped = new AutoResetEvent(false);

	private volatile bool _timedOut;

	private volatile string _connectionResult;

	private string lastSpokenContent = string.Empty;

	private string voiceCommand = string.Empty;

	private string voiceCommandHoldover;

	/// <summary>
	/// Matches any voiceCommands entry as a whole word, ignoring case. Entries are joined without
	/// escaping, so any regex characters in them act as pattern syntax.
	/// </summary>
	private readonly Regex voiceCommandsRegex = new Regex("\\b(" + string.Join("|", voiceCommands) + ")\\b", RegexOptions.IgnoreCase | RegexOptions.Compiled);

	private Regex macroCommandsRegex;

	private decimal audioInterval;

	private bool isSamePacket;

	private int _pos;

	private bool _isFull;

	private byte[] _buffer;

	private bool isDictationStarted;

	private bool timeoutExists = true;

	private string lastMacroKeyword = string.Empty;

	private CLI.EventCallbackDelegate dictationCb;

	private BalloonToolTip m_ttip;

	private Bitmap mic_on;

	private Bitmap mic_off;

	private FDLink.ApplicationServer _fdServer;

	private LoginManager _loginManager;

	private bool _startedFD;

	private AsyncRecognizer _rec;

	private string reportLoadedStudyId = "";

	private ITextControlServer _textControlServer;

	private FDLink.TextControl _textControl;

	private DictationControl _dicControl;

	private static User32.WndProc _wndProcCallback;

	private IntPtr _msgWindowHandle;

	private string CurrentTemplateID = "-1";

	public bool bDS360Enabled;

	private List<string> stableChunks = new List<string>();

	private readonly string[] capsChars = new string[4] { ".", ":", "]", "\n" };

	private readonly string[] spaceChars = new string[4] { ".", ":", "\n", "," };

	private List<KeyShortcutControls> ExaTranskeyShortcuts = new List<KeyShortcutControls>();

	private KeyShortcutControls KeyShortcutControl = new KeyShortcutControls();

	private string mSessionId = string.Empty;

	private const string partnerGuid = "YOUR-PARTNER-GUID";

	private string d360OrgToken = "YOUR-ORGANIZATION-TOKEN";

	private CustomTxTextControl[] myTxControls;

	private CancellationTokenSource tokenSource = new CancellationTokenSource();

	private VuiController vuiController;

	public ExaTx()
	{
		InitializeComponent();
		SetStyles();
		// The record panel stays hidden unless ExaTx_Load picks the nVoq path, which shows it.
		pnlRecord.Visible = false;
	}

	private void ShowSplashScreen()
	{
		logger.LogDebug("ShowSplashScreen()");
		// Takes the text from the first '?' to the end of rawUrl and reads its monitor_id value,
		// so rawUrl must contain a '?'. If monitor_id is absent, the identifier is null.
		string monitorIdentifier = HttpUtility.ParseQueryString(rawUrl.Substring(rawUrl.IndexOf("?"), rawUrl.Length - rawUrl.IndexOf("?")))["monitor_id"];
		splashScreen.Show();
		Util.moveFormToScreenWithIdentifier(splashScreen, monitorIdentifier);
	}

	private void ExaTx_Load(object sender, EventArgs e)
	{
		logger.LogDebug("ExaTx_Load()");

		wbDocs.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;
		wbPriors.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;

		wbDocs.EnsureCoreWebView2Async(null, null);
		wbPriors.EnsureCoreWebView2Async(null, null);

		// The form stays hidden while the splash screen shows. DoEvents lets the splash paint
		// before the slow dictionary and study loading below.
		Hide();
		splashScreen = new SplashScreen();
		splashScreen.Show();
		System.Windows.Forms.Application.DoEvents();
		lblFacility.Visible = false;
		cmbFacility.Visible = false;
		textControl1.ButtonBar = buttonBar1;
		textControl1.InputPosition.InactiveMarker = true;
		// Adds half steps before each whole number, giving 20 entries: "0.5", "1", "1.5" … "9.5",
		// "10". The half-step text uses the current culture's decimal separator.
		for (int i = 1; i <= 10; i++)
		{
			if (i >= 1)
			{
				cmbReportCount.Items.Add((i - 0.5).ToString("0.0"));
			}

			cmbReportCount.Items.Add(i.ToString());
		}

		tabControl1.SelectTab("tabTrans");
		// Clipping the control to its display rectangle leaves the tab strip outside the drawn
		// area, so only the page contents show.
		tabControl2.Region = new Region(tabControl2.DisplayRectangle);
		SetScreenLocation();
		textControl1.FormattingPrinter = "Display";
		// Index 1 is the second entry, "1".
		cmbReportCount.SelectedIndex = 1;
		folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		string medspellPath = Path.Combine(folder, "medspell.txd");
		if (File.Exists(medspellPath))
		{
			UserDictionary userDictionary = new UserDictionary(medspellPath);
			userDictionary.IsGetSuggestionsEnabled = true;
			userDictionary.Language = new CultureInfo("en-US");
			txSpellChecker1.Dictionaries.Add(userDictionary);
		}

		string[] userDicFiles = Options.UserDicFiles;
		foreach (string userDicFile in userDicFiles)
		{
			// Each entry is "path" or "path?culture". Without a culture part, the current culture
			// is used. An empty file is skipped. A bad culture name throws, and the error is
			// logged while the remaining entries still load.
			string[] parts = userDicFile.Split('?');
			if (File.Exists(parts[0]))
			{
				try
				{
					FileInfo fileInfo = new FileInfo(parts[0]);
					if (fileInfo.Length > 0)
					{
						UserDictionary userDictionary2 = new UserDictionary(parts[0]);
						userDictionary2.IsGetSuggestionsEnabled = true;
						userDictionary2.Language = ((parts.Length == 1) ? CultureInfo.CurrentCulture : new CultureInfo(parts[1]));
						txSpellChecker1.Dictionaries.Add(userDictionary2);
					}
				}
				catch (Exception exception)
				{
					logger.LogError(exception, "Unable to parse UserDictionary");
				}
			}
		}

		try
		{
			OpenOfficeDictionary dictionary = new OpenOfficeDictionary(Path.Combine(folder, "en_US_OpenMedSpel.dic"));
			txSpellChecker1.Dictionaries.Add(dictionary);
		}
		catch (Exception exception)
		{
			logger.LogError(exception, "Unable to load OpenMedSpell dictionary");
		}

		// The autocorrect list beside the program, which textControl1_KeyPress reads.
		LoadAutoCorrect();

		// SetUrl decides whether the launch URL is usable; when it fails, the application exits at
		// once and nothing below runs.
		if (SetUrl())
		{
			LoadStudyInfo(string.Empty);
			if (!isMicDisabled)
			{
				// Only the first matching back end starts, in this order: Dragon, then the FD
				// link, then DS360, then nVoq. The first two are skipped while the dictation
				// upload button option is on.
				if (isDragon && bIsDragonEnabled && !Options.IncludeDictationUploadButton)
				{
					updateStatusLine("Loading Dragon...");
					LoadDragon();
					if (!string.IsNullOrWhiteSpace(Options.DefaultNextVariable))
					{
						DEF_NEXT_VARIABLE = Options.DefaultNextVariable;
					}
				}
				else if (bIsMModalEnabled && !Options.IncludeDictationUploadButton)
				{
					logger.LogInformation("MMODAL enabled");
					StartFD();
				}
				else if (bDS360Enabled)
				{
					LoadDS360();
				}
				else if (isNVoq)
				{
					pnlRecord.Visible = true;
					// A panel shown only now can end up under the editor it overlaps (Mono); it is raised.
					pnlRecord.BringToFront();
					picRecord.Image = mic_off;
					Microphone.SetStatus(MicrophoneStatus.Stopped);
					lblRecordStatus.Text = string.Empty;
					m_ttip = new BalloonToolTip(textControl1);
					m_ttip.Create();
					BindMicEvents();
				}
			}

			SetTab(reload: false);
			lblDgnMicStatus.Visible = Options.DisplayDragonMicLabel;
			lblVersion.Text = Version;
			// Turns the label red when the server has a newer version (lblVersion_Click offers it).
			CheckExaTransVersion();
			StudyLock("", 0L);
		}
		else
		{
			Environment.Exit(0);
		}
	}

	public void LaunchPlayer()
	{
		try
		{
			// Both the flag and the absence of a running exa_dictation process are required. Once
			// the flag is set, later calls never start another player, even if the process has
			// since ended.
			if (!playerRunning && Process.GetProcessesByName("exa_dictation").Length == 0)
			{
				logger.LogInformation("Launching dictation player...");
				Process.Start("C:\\zalviria\\exa\\dictation\\exa_dictation.exe");
				playerRunning = true;
			}
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to launch player");
		}
	}

	public void OpenDictation()
	{
		try
		{
			LaunchPlayer();
			// Any earlier socket is closed before a new one is made for the configured player URL,
			// so only one connection is live at a time.
			sh?.Close();
			sh = new SocketHandler(Options.DictationPlayerUrl);
			// This blocks the calling thread until the socket reports that it is open, for at most
			// TimeoutMillis; a player that never answers is logged and not used.
			logger.LogDebug("Waiting for websocket to open....");
			if (!SpinWait.SpinUntil(() => sh.WSIsOpen, TimeoutMillis))
			{
				logger.LogWarning("Dictation player did not open its websocket");
				return;
			}

			// The OPEN command carries the study id, the base session id and the dictation page
			// URL for this study, with addendum 0.
			sh.msg = $"DICT OPEN {TranscriptionObj.study_id} {TranscriptionObj.base_session_id} {TranscriptionObj.host_name}/dictation?study_id={TranscriptionObj.study_id}&addendum_no=0 0 0 0";
			// Subscribed before the OPEN is sent, so the player's first reply is not lost.
			sh.pMsgRecvd += sh_pMsgRecvd;
			sh.Send();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to open dictation");
		}
	}

	private void sh_pMsgRecvd(object sender, WebSocket4Net.MessageReceivedEventArgs e)
	{
		try
		{
			// The socket raises this on its own thread; the controls are set on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new Action(() => sh_pMsgRecvd(sender, e)));
				return;
			}
			logger.LogDebug("Player message recvd - {Message}", e.Message);
			PlayerResponse playerResponse = JsonConvert.DeserializeObject<PlayerResponse>(e.Message);
			// Replies with an empty id or status EMPTY carry nothing to show and are dropped.
			if (playerResponse.id == string.Empty || playerResponse.status == "EMPTY")
			{
				return;
			}

			// With the MicOnOff option set, the mic button follows the player: RECORDING turns it
			// on and STOPPED turns it off. The button is changed only when its state differs.
			if (playerResponse.status == "RECORDING")
			{
				if (Options.MicOnOff && axDgnMicBtn1.MicState != DgnMicStateConstants.dgnmicOn)
				{
					axDgnMicBtn1.MicState = DgnMicStateConstants.dgnmicOn;
				}
			}
			else
			{
				if (playerResponse.status == "STOPPED" && Options.MicOnOff && axDgnMicBtn1 != null && axDgnMicBtn1.MicState != DgnMicStateConstants.dgnmicOff)
				{
					axDgnMicBtn1.MicState = DgnMicStateConstants.dgnmicOff;
				}

				// Convert.ToInt64 throws on a non-numeric id, and that error lands in the catch
				// below. A reply for another study resets the timer, re-enables Play and closes
				// the socket, so no more updates arrive until OpenDictation runs again.
				if (TranscriptionObj.study_id == Convert.ToInt64(playerResponse.id))
				{
					lblPlayerTimer.Text = GetTimeString(playerResponse.position);
					// A total of zero means there is no audio, so Play is disabled.
					if (playerResponse.total == 0)
					{
						btnPlay.Enabled = false;
					}

					// When playback has reached the end (position equals a positive total), Play
					// is re-enabled and relabelled. Otherwise the track bar is set to span
					// 0..total at the current position, which trackBar1_Scroll later sends back as
					// a seek target.
					if (playerResponse.total > 0 && playerResponse.total == playerResponse.position)
					{
						btnPlay.Enabled = true;
						btnPlay.Text = "Play";
					}
					else
					{
						trackBar1.Minimum = 0;
						trackBar1.Maximum = playerResponse.total;
						trackBar1.Value = playerResponse.position;
					}
				}
				else
				{
					btnPlay.Enabled = true;
					lblPlayerTimer.Text = "00:00:00";
					logger.LogWarning("id mismatch");
					sh.Close();
				}
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unable to receive player message");
		}
	}

	public void Play()
	{
		try
		{
			// Each transport command names the study and base session taken from TranscriptionObj.
			// Pause alone is sent without them. If OpenDictation never ran, sh is null and the
			// error is only logged.
			sh.msg = $"DICT PLAY {TranscriptionObj.study_id} {TranscriptionObj.base_session_id}";
			sh.Send();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to play player");
		}
	}

	public void Stop()
	{
		try
		{
			sh.msg = $"DICT STOP {TranscriptionObj.study_id} {TranscriptionObj.base_session_id}";
			sh.Send();
			btnPlay.Text = "Play";
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to stop player");
		}
	}

	public void Forward()
	{
		try
		{
			sh.msg = $"DICT FFWD {TranscriptionObj.study_id} {TranscriptionObj.base_session_id}";
			sh.Send();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to fast forward player");
		}
	}

	public void Rewind()
	{
		try
		{
			sh.msg = $"DICT RWND {TranscriptionObj.study_id} {TranscriptionObj.base_session_id}";
			sh.Send();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to rewind player");
		}
	}

	public void Pause()
	{
		try
		{
			sh.msg = "DICT PAUSE";
			sh.Send();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to pause player");
		}
	}

	private void btnPlay_Click(object sender, EventArgs e)
	{
		try
		{
			// The button label holds the state. While it reads "Pause", a click sends the STOP
			// command through Stop rather than Pause.
			switch (((Button)sender).Text)
			{
				case "Play":
					Play();
					btnPlay.Text = "Pause";
					break;
				case "Pause":
					Stop();
					btnPlay.Text = "Play";
					break;
			}
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unable to play or pause player");
		}
	}

	private void btnRewind_Click(object sender, EventArgs e)
	{
		Rewind();
	}

	private void btnForward_Click(object sender, EventArgs e)
	{
		Forward();
	}

	private void btnStop_Click(object sender, EventArgs e)
	{
		Stop();
	}

	private void trackBar1_Scroll(object sender, EventArgs e)
	{
		try
		{
			TrackBar trackBar = (TrackBar)sender;
			// The track bar value is in the same units as the player's position and total, so it
			// is sent unchanged.
			sh.msg = $"DICT SEEK {TranscriptionObj.study_id} {TranscriptionObj.base_session_id} {trackBar.Value}";
			sh.Send();
		}
		catch (Exception ex)
		{
			logger.LogError(ex, "Unable to seek player");
		}
	}

	private string GetTimeString(int ms)
	{
		try
		{
			// Gives minutes, seconds and hundredths, without zero padding. For example, 125430 ms
			// gives 2 (125430/60000), 5 (125 − 2·60) and 43 (430/10), so "2:5:43". Zero or
			// negative input gives "00:00:00".
			if (ms > 0)
			{
				string[] parts = new string[3]
				{
					(ms / 60000).ToString(),
					(ms / 1000 - ms / 60000 * 60).ToString(),
					(ms % 1000 / 10).ToString()
				};
				return parts[0] + ":" + parts[1] + ":" + parts[2];
			}

			return "00:00:00";
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to get time string");
			return string.Empty;
		}
	}

	private void StartAudio()
	{
		logger.LogDebug("StartAudioRecording()");
		try
		{
			if (_waveSource == null)
			{
				// The recorder is built only when none exists. StopAudio disposes it and sets it
				// to null, so each start after a stop builds a new one and subscribes
				// RecordingStopped once more.
				_waveSource = new WaveInEvent();
				_waveSource.BufferMilliseconds = Options.BufferMilliseconds;
				_waveSource.NumberOfBuffers = Options.NumberOfBuffers;
				_waveSource.WaveFormat = new WaveFormat(16000, 1);
				_waveSource.RecordingStopped += _waveSource_RecordingStopped;
			}

			// Room for two seconds of audio. At 16 kHz, 16-bit mono, AverageBytesPerSecond is
			// 32000, so the buffer is 64000 bytes. It is reallocated on every start.
			_buffer = new byte[_waveSource.WaveFormat.AverageBytesPerSecond * 2];
			// Removing the handler before adding it keeps exactly one DataAvailable subscription
			// when StartAudio runs again on the same recorder.
			_waveSource.DataAvailable -= _waveSource_DataAvailable;
			_waveSource.DataAvailable += _waveSource_DataAvailable;
			_waveSource.StartRecording();
		}
		catch (Exception e)
		{
			logger.LogError(e, "Unable to StartAudio()");
			// On failure the method returns before the status is set to Recording, so the
			// microphone still shows as stopped.
			return;
		}

		Microphone.SetStatus(MicrophoneStatus.Recording);
		this.RunOnUiThread(delegate
		{
			picRecord.Image = mic_on;
			lblRecordStatus.Text = "Recording...";
		});
	}

	private void StopAudio()
	{
		logger.LogDebug("StopAudio()");
		// Clears the timeout flag and cancels the shared token before recording stops, so work
		// tied to that token is told to end.
		timeoutExists = false;
		tokenSource.Cancel();
		this.RunOnUiThread(delegate
		{
			picRecord.Tag = "Start";
			lblRecordStatus.Text = "Wait. Stopping...";
			// The recorder is stopped, disposed and cleared on the UI thread. The null check
			// covers a stop with no recorder.
			if (_waveSource != null)
			{
				_waveSource.StopRecording();
				_waveSource.Dispose();
				_waveSource = null;
			}
		});
		ClearCommandProps();
		// The server is told the audio has ended after command state is cleared and before the
		// status is set to Stopped.
		SendAudioDoneToServer();
		Microphone.SetStatus(MicrophoneStatus.Stopped);
		this.RunOnUiThread(delegate
		{
			picRecord.Image = mic_off;
			lblRecordStatus.Text = "Stopped...";
		});
	}
}
