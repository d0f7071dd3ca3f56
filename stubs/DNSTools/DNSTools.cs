// Stand-in for Dragon NaturallySpeaking's DNSTools type library (constants and voice-menu interfaces of the speech SDK).
using System;
using System.Collections.Generic;

namespace DNSTools
{
    public enum DgnMicStateConstants
    {
        dgnmicOff = 0,
        dgnmicOn = 1,
        DNS_MIC_OFF = dgnmicOff,
        DNS_MIC_ON = dgnmicOn
    }

    public enum DgnMicOptionConstants
    {
        DNS_MIC_AQUIRE_MICROPHONE = 1
    }

    public enum DgnRegisterConstants
    {
        DGN_REG_SYNCHRONOUS = 1
    }

    public enum DgnCompatibilityModuleConstants
    {
        DGN_CM_LSNORMAL = 1,
        DGN_CM_ADDWORD = 2
    }

    public enum DgnEngineOptionConstants
    {
        DGN_OPT_DYNSPEAKERCLOSE = 1,
        DGNSDK_PMDEFAULTBUTTON = 2
    }

    public enum DgnPowerMicButtonConstants
    {
        DNS_PMBTN_NEXTVAR = 1
    }

    public enum DgnLanguageConstants
    {
        DGN_LANG_ENGLISH = 1
    }

    public enum DgnCreateFlagConstants
    {
        DGN_CREATE_LARGE = 1
    }

    public enum CREATEFLAGS
    {
        DGN_CREATE_LARGE = DgnCreateFlagConstants.DGN_CREATE_LARGE
    }

    public enum DgnActionConstants
    {
        DGN_ACT_DELAY = 1
    }

    public enum DgnDialogConstants
    {
        DNS_DLG_ADDUSER = 1,
        DNS_DLG_NEWCMD = 2,
        DNS_DLG_COMMANDS = 3,
        DNS_DLG_OPTIONS = 4
    }

    public enum DgnDlgStatusConstants
    {
        DNS_DSC_Enabled = 1
    }

    // A 1-based list of strings, as the engine returns it.
    public interface IDgnStrings
    {
        string this[int index] { get; }
    }

    // A voice menu: a set of commands that are recognized while the menu is active.
    public interface IDgnVoiceMenu
    {
        void Add(int id, string command, string category, string description, object action, DgnActionConstants actionType = default(DgnActionConstants));

        int hWndMenu { get; set; }

        bool Active { get; set; }
    }

    internal class DgnStrings : IDgnStrings
    {
        private readonly string[] items;

        internal DgnStrings(params string[] items)
        {
            this.items = items;
        }

        public string this[int index]
        {
            get
            {
                if (index < 1 || index > items.Length)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return items[index - 1];
            }
        }
    }

    internal class VoiceCommand
    {
        internal int Id;
        internal string Command;
        internal object Action;
    }

    internal class DgnVoiceMenu : IDgnVoiceMenu
    {
        private readonly List<VoiceCommand> commands = new List<VoiceCommand>();

        internal DgnVoiceMenu(object owner, string application, string state)
        {
            Owner = owner;
            Application = application;
            State = state;
        }

        internal object Owner { get; }
        internal string Application { get; }
        internal string State { get; }

        public int hWndMenu { get; set; }

        public bool Active { get; set; }

        public void Add(int id, string command, string category, string description, object action, DgnActionConstants actionType = default(DgnActionConstants))
        {
            if (string.IsNullOrWhiteSpace(command))
                throw new ArgumentException("A command needs words.", nameof(command));
            lock (commands)
                commands.Add(new VoiceCommand { Id = id, Command = command, Action = action });
        }

        // The command whose words equal the utterance (case and outer spaces ignored), or null.
        internal VoiceCommand Find(string utterance)
        {
            lock (commands)
            {
                foreach (VoiceCommand command in commands)
                {
                    if (string.Equals(command.Command.Trim(), utterance.Trim(), StringComparison.OrdinalIgnoreCase))
                        return command;
                }
            }
            return null;
        }
    }
}
