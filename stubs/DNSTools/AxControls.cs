// Stand-in for Dragon NaturallySpeaking's AxDNSTools ActiveX controls (engine, custom dictation, microphone button, voice commands) as plain WinForms controls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DNSTools;

namespace AxDNSTools
{
    public delegate void _DDgnDictCustomEvents_GetChangesEventHandler(object sender, _DDgnDictCustomEvents_GetChangesEvent e);

    public delegate void _DDgnDictCustomEvents_MakeChangesEventHandler(object sender, _DDgnDictCustomEvents_MakeChangesEvent e);

    public delegate void _DDgnVCmdEvents_CommandRecognizeEventHandler(object sender, _DDgnVCmdEvents_CommandRecognizeEvent e);

    // Asks the editor for its text and selection. start/numChars name the part of the document
    // given in text (numChars -1: up to the end); selStart/selNumChars are document offsets.
    public class _DDgnDictCustomEvents_GetChangesEvent
    {
        public bool haveChanges;
        public int start;
        public int numChars;
        public string text;
        public int selStart;
        public int selNumChars;
        public int visibleStart;
        public int visibleNumChars;
    }

    // Tells the editor to replace numChars characters at start with text, then select
    // selNumChars characters at selStart.
    public class _DDgnDictCustomEvents_MakeChangesEvent
    {
        public int start;
        public int numChars;
        public string text;
        public int selStart;
        public int selNumChars;

        public _DDgnDictCustomEvents_MakeChangesEvent(int start, int numChars, string text, int selStart, int selNumChars)
        {
            this.start = start;
            this.numChars = numChars;
            this.text = text;
            this.selStart = selStart;
            this.selNumChars = selNumChars;
        }
    }

    public class _DDgnVCmdEvents_CommandRecognizeEvent
    {
        public string command;
        public int iD;
        public string action;

        public _DDgnVCmdEvents_CommandRecognizeEvent(string command, int iD, string action)
        {
            this.command = command;
            this.iD = iD;
            this.action = action;
        }
    }

    // What the four controls share: designer initialisation, the ActiveX state (no COM here, so
    // it is kept but not used; null is accepted) and running code on the control's UI thread.
    public abstract class DgnControl : Control, ISupportInitialize
    {
        private readonly SynchronizationContext createdOn = SynchronizationContext.Current;

        protected DgnControl()
        {
            Size = new Size(16, 15);
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public AxHost.State OcxState { get; set; }

        internal bool Registered { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // Releasing the control releases its hold on the engine, as releasing the ActiveX does.
        protected override void Dispose(bool disposing)
        {
            Registered = false;
            base.Dispose(disposing);
        }

        // Runs action on the UI thread without waiting: through this control or the nearest
        // parent with a window, else through the context the control was made on.
        internal void Dispatch(Action action)
        {
            for (Control c = this; c != null; c = c.Parent)
            {
                if (c.IsHandleCreated && !c.IsDisposed)
                {
                    c.BeginInvoke(action);
                    return;
                }
            }
            if (createdOn != null)
                createdOn.Post(_ => action(), null);
            else
                action();
        }
    }

    public class AxDgnEngineControl : DgnControl
    {
        public void Register(DgnRegisterConstants flags)
        {
            Registered = true;
        }

        public void UnRegister(bool saveSpeaker)
        {
            Registered = false;
        }

        // Topics of a speaker's profile; the stand-in engine has one, "General".
        public object get_Topics(string speaker)
        {
            if (string.IsNullOrEmpty(speaker))
                throw new ArgumentException("A speaker is required.", nameof(speaker));
            return new DgnStrings("General");
        }

        public void SpeakerTopicSelect(string speaker, string topic)
        {
            if (string.IsNullOrEmpty(speaker))
                throw new ArgumentException("A speaker is required.", nameof(speaker));
            DragonEngine.Speaker = speaker;
        }

        public void SpeakerClose()
        {
            DragonEngine.Speaker = null;
        }

        public void set_CompatibilityModule(DgnCompatibilityModuleConstants module, int hwnd, bool value)
        {
        }

        public void LoadCompatibilityModules()
        {
        }

        public void UnloadCompatibilityModules()
        {
        }

        public void set_Option(DgnEngineOptionConstants option, object value)
        {
        }

        public DgnDlgStatusConstants DlgStatusGet(DgnDialogConstants dialog)
        {
            return DgnDlgStatusConstants.DNS_DSC_Enabled;
        }

        // The engine's own dialogs are not part of the stand-in; a message names the dialog.
        public void DlgShow(DgnDialogConstants dialog, int hwnd)
        {
            string name;
            switch (dialog)
            {
                case DgnDialogConstants.DNS_DLG_ADDUSER: name = "Add New User"; break;
                case DgnDialogConstants.DNS_DLG_NEWCMD: name = "Add New Command"; break;
                case DgnDialogConstants.DNS_DLG_COMMANDS: name = "Command Browser"; break;
                case DgnDialogConstants.DNS_DLG_OPTIONS: name = "Options"; break;
                default: name = dialog.ToString(); break;
            }
            MessageBox.Show("Dragon dialog: " + name, "Dragon NaturallySpeaking (stand-in)");
        }
    }

    // Custom dictation: while registered and active, dictated text goes to the editor through
    // GetChanges (the engine asks for text and selection) and MakeChanges (it replaces the
    // selection with the recognized words).
    public class AxDgnDictCustom : DgnControl
    {
        public event _DDgnDictCustomEvents_GetChangesEventHandler GetChanges;

        public event _DDgnDictCustomEvents_MakeChangesEventHandler MakeChanges;

        public int HwndEditor { get; set; }

        public int hWndActivate { get; set; }

        public bool Active { get; set; }

        public string LineTerminator { get; set; } = "\r\n";

        public bool ShowResultsBox { get; set; }

        public void Register(DgnRegisterConstants flags)
        {
            Registered = true;
            DragonEngine.Add(this);
        }

        public void UnRegister()
        {
            Registered = false;
            DragonEngine.Remove(this);
        }

        // Runs on the UI thread. Writes one utterance at the editor's selection.
        internal void Dictate(string utterance)
        {
            _DDgnDictCustomEvents_GetChangesEvent current = new _DDgnDictCustomEvents_GetChangesEvent();
            GetChanges?.Invoke(this, current);
            if (!current.haveChanges)
                return;

            string text = current.text ?? string.Empty;
            int textStart = current.start;
            int selStart = current.selStart;
            int selLength = Math.Max(0, current.selNumChars);
            int offset = Math.Max(0, Math.Min(text.Length, selStart - textStart));

            string words = DragonEngine.Format(utterance, LineTerminator ?? "\n");
            bool joinsWord = offset > 0 && !char.IsWhiteSpace(text[offset - 1]) && !words.StartsWith(LineTerminator ?? "\n", StringComparison.Ordinal);
            if (joinsWord)
                words = " " + words;

            MakeChanges?.Invoke(this, new _DDgnDictCustomEvents_MakeChangesEvent(selStart, selLength, words, selStart + words.Length, 0));
        }
    }

    // The microphone button. Turning it on makes the engine listen; clicking it toggles it.
    public class AxDgnMicBtn : DgnControl
    {
        private DgnMicStateConstants micState = DgnMicStateConstants.dgnmicOff;

        public AxDgnMicBtn()
        {
            Size = new Size(50, 20);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public DgnMicStateConstants MicState
        {
            get { return micState; }
            set
            {
                if (value == DgnMicStateConstants.dgnmicOn)
                    DragonEngine.StartListening();
                else
                    DragonEngine.StopListening();
                micState = value;
                Dispatch(Invalidate);
            }
        }

        public void Register()
        {
            Registered = true;
        }

        public void UnRegister()
        {
            MicState = DgnMicStateConstants.dgnmicOff;
            Registered = false;
        }

        public void set_Option(DgnMicOptionConstants option, object value)
        {
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            MicState = micState == DgnMicStateConstants.dgnmicOn ? DgnMicStateConstants.dgnmicOff : DgnMicStateConstants.dgnmicOn;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            bool on = micState == DgnMicStateConstants.dgnmicOn;
            e.Graphics.Clear(on ? Color.LimeGreen : Color.LightGray);
            TextRenderer.DrawText(e.Graphics, on ? "Mic On" : "Mic Off", Font, ClientRectangle, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            base.OnPaint(e);
        }
    }

    // Voice commands: recognized words equal to a command of an active menu raise
    // CommandRecognize with the command's id.
    public class AxDgnVoiceCmd : DgnControl
    {
        public event _DDgnVCmdEvents_CommandRecognizeEventHandler CommandRecognize;

        public void Register(string site, DgnRegisterConstants flags)
        {
            Registered = true;
        }

        public IDgnVoiceMenu MenuCreate(string application, string state, DgnLanguageConstants language, string dialect, CREATEFLAGS flags)
        {
            DgnVoiceMenu menu = new DgnVoiceMenu(this, application, state);
            DragonEngine.Add(menu);
            return menu;
        }

        internal void Recognize(VoiceCommand command)
        {
            CommandRecognize?.Invoke(this, new _DDgnVCmdEvents_CommandRecognizeEvent(command.Command, command.Id, command.Action?.ToString()));
        }
    }
}
