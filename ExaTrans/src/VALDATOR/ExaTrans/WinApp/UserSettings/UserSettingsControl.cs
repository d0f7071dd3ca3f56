/*
 * Builds one scrolling settings page in code. Each General editor pairs two pieces: a handler that
 * writes into the current settings object and raises Change, and a refresh action in
 * refreshGeneral that reads the value back into the control. Assigning UserSettings runs those
 * refreshes and rebuilds the microphone button table under the loading flag, then updates
 * visibility and reapplies the theme. Assigning Type rebuilds the engine buttons. Each setter
 * passes what it rebuilt to the current theme, so Theme can be set before or after the other
 * properties.
 */
using VALDATOR.ExaTrans.WinApp.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.UserSettings
{
    /// <summary>
    /// The Options page: edits the given UserSettings in place and raises Change with the name of
    /// the setting after each edit, and shows the speech engine's buttons, which raise
    /// ButtonClick. Theme, Type and UserSettings may be null (as the designer sets them).
    /// </summary>
    internal class UserSettingsControl : UserControl
    {
        /// <summary>
        /// The actions a microphone button can run: the names ExaTx.MicrophoneButtonAction knows.
        /// </summary>
        private static readonly string[] ButtonActions =
        {
            "None", "Insert Text", "Undo", "Approve and Next", "Approve", "Next Field", "Previous Field",
            "Start of Line", "End of Line", "Pre-Approve", "Save", "Not-Approve", "Skip"
        };

        /// <summary>
        /// Type is matched case-insensitively, so "Dragon" and "DRAGON" get the same buttons. A
        /// type not listed gets no buttons, and its section is hidden.
        /// </summary>
        private static readonly Dictionary<string, string[]> EngineCommands = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "dragon", new[] { "Add New User", "Add New Command", "Command Browser", "Options" } },
            { "nvoq", new[] { "Substitutions", "Vocabulary" } }
        };

        /// <summary>
        /// Sections stack top to bottom without wrapping, and the page scrolls when they are taller
        /// than the control.
        /// </summary>
        private readonly FlowLayoutPanel pnlPage = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly FlowLayoutPanel pnlGeneral = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
        private readonly Label lblButtons = new Label();
        /// <summary>
        /// With three columns, each map row fills exactly one row: the button label, the action
        /// combo and the parameter box.
        /// </summary>
        private readonly TableLayoutPanel tblButtons = new TableLayoutPanel { AutoSize = true, ColumnCount = 3 };
        private readonly Label lblEngine = new Label();
        private readonly FlowLayoutPanel pnlEngine = new FlowLayoutPanel { AutoSize = true };
        /// <summary>
        /// Holds one action per General editor, in construction order. Each reads from
        /// userSettings, so they run only while it is non-null.
        /// </summary>
        private readonly List<Action> refreshGeneral = new List<Action>();

        private Theme theme;
        private string type;
        private UserSettings userSettings;
        // Set while controls are filled from the settings, so filling raises no Change.
        private bool loading;

        /// <summary>
        /// Raised with the current engine type and the command text of the clicked button.
        /// </summary>
        public event EventHandler<UserSettingsButtonClickEventArgs> ButtonClick;
        /// <summary>
        /// Raised after the settings object has already been changed, with the property name as the
        /// argument.
        /// </summary>
        public event EventHandler<UserSettingsChangeEventArgs> Change;

        public UserSettingsControl()
        {
            // Each call adds a checkbox wired to the getter and setter pair. The name is what
            // Change reports for that box.
            AddCheckBox("Hold the record button to record", nameof(UserSettings.HoldToRecord), s => s.HoldToRecord, (s, v) => s.HoldToRecord = v);
            AddCheckBox("Keep the [ ] delimiters when dictating into a field", nameof(UserSettings.KeepDelimiters), s => s.KeepDelimiters, (s, v) => s.KeepDelimiters = v);
            AddCheckBox("Replace the entire word at the cursor", nameof(UserSettings.ReplaceEntireWord), s => s.ReplaceEntireWord, (s, v) => s.ReplaceEntireWord = v);
            AddCheckBox("Show the recognition hypothesis", nameof(UserSettings.ShowHypothesis), s => s.ShowHypothesis, (s, v) => s.ShowHypothesis = v);
            AddCheckBox("Pin the hypothesis to the top of the editor", nameof(UserSettings.PinHypothesis), s => s.PinHypothesis, (s, v) => s.PinHypothesis = v);
            AddCheckBox("Show \"Enable Approvals\"", nameof(UserSettings.ShowEnableApprovals), s => s.ShowEnableApprovals, (s, v) => s.ShowEnableApprovals = v);

            var cmbTheme = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            cmbTheme.Items.AddRange(new object[] { "Light", "Dark" });
            cmbTheme.SelectedIndexChanged += (s, e) =>
            {
                // The loading check stops refreshes from echoing back as edits. The comparison
                // stops Change when the same value is picked again.
                if (!loading && userSettings != null && cmbTheme.SelectedItem is string value && value != userSettings.Theme)
                {
                    userSettings.Theme = value;
                    OnChange(nameof(UserSettings.Theme));
                }
            };
            // Any value other than "Dark", including null, shows as Light. Because loading
            // suppresses the handler, a null Theme stays null until the user picks one.
            refreshGeneral.Add(() => cmbTheme.SelectedItem = userSettings.Theme == "Dark" ? "Dark" : "Light");
            var pnlTheme = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            pnlTheme.Controls.Add(new Label { Text = "Theme", AutoSize = true, Margin = new Padding(3, 6, 3, 3) });
            pnlTheme.Controls.Add(cmbTheme);
            pnlGeneral.Controls.Add(pnlTheme);

            // The General heading is created inline. lblButtons and lblEngine are kept as fields
            // so their visibility and text can be switched later.
            pnlPage.Controls.AddRange(new Control[] { Heading(new Label(), "General"), pnlGeneral, Heading(lblButtons, "Microphone Buttons"), tblButtons, Heading(lblEngine, null), pnlEngine });
            Controls.Add(pnlPage);
            // Before any settings are assigned, General is disabled and the button and engine
            // sections are hidden.
            SetEnabled();
        }

        public Theme Theme
        {
            get => theme;
            set
            {
                theme = value;
                // Later setters pass only the sections they rebuild, so new controls also receive
                // the theme.
                theme?.Apply(this);
            }
        }

        /// <summary>
        /// The speech engine ("dragon", "nvoq", ...; any case); it decides the engine buttons.
        /// </summary>
        public string Type
        {
            get => type;
            set
            {
                type = value;
                // Old buttons are removed on every assignment, including null, so a changed type
                // never shows stale commands.
                pnlEngine.Controls.Clear();
                if (value != null && EngineCommands.TryGetValue(value, out var commands))
                {
                    foreach (var command in commands)
                    {
                        var button = new Button { Text = command, AutoSize = true };
                        // Each iteration captures its own command. The type is read when the
                        // button is clicked.
                        button.Click += (s, e) => ButtonClick?.Invoke(this, new UserSettingsButtonClickEventArgs(type, command));
                        pnlEngine.Controls.Add(button);
                    }
                }
                // Known types get display casing, so "NVOQ" shows as "nVoq". Other values are
                // shown as given.
                lblEngine.Text = string.Equals(value, "nvoq", StringComparison.OrdinalIgnoreCase) ? "nVoq" : string.Equals(value, "dragon", StringComparison.OrdinalIgnoreCase) ? "Dragon" : value;
                lblEngine.Visible = pnlEngine.Visible = pnlEngine.Controls.Count > 0;
                theme?.Apply(pnlEngine);
            }
        }

        /// <summary>
        /// The settings shown and edited; the object itself is changed, not a copy.
        /// </summary>
        public UserSettings UserSettings
        {
            get => userSettings;
            set
            {
                userSettings = value;
                // Set before the refreshes so CheckedChanged and SelectedIndexChanged raise no
                // Change. The finally block clears it even if a refresh throws.
                loading = true;
                try
                {
                    if (userSettings != null)
                    {
                        refreshGeneral.ForEach(refresh => refresh());
                    }
                    // Runs even for null settings so the previous table is cleared.
                    BindButtonMaps();
                }
                finally
                {
                    loading = false;
                }
                // Runs after the rebuild so the button section's visibility follows the new maps.
                SetEnabled();
                // The rows were just recreated and still need the theme.
                theme?.Apply(tblButtons);
            }
        }

        private Label Heading(Label label, string text)
        {
            label.Text = text;
            label.AutoSize = true;
            // The bold font is derived from the control's Font at construction time.
            label.Font = new Font(Font, FontStyle.Bold);
            label.Margin = new Padding(3, 12, 3, 3);
            return label;
        }

        private void AddCheckBox(string text, string settingName, Func<UserSettings, bool> get, Action<UserSettings, bool> set)
        {
            var checkBox = new CheckBox { Text = text, AutoSize = true };
            checkBox.CheckedChanged += (s, e) =>
            {
                // Same guards as the theme combo: no echo while loading, and no Change when the
                // value is unchanged.
                if (!loading && userSettings != null && get(userSettings) != checkBox.Checked)
                {
                    set(userSettings, checkBox.Checked);
                    OnChange(settingName);
                }
            };
            // Reads the userSettings field when run, not when added, so it always reflects the
            // latest assignment.
            refreshGeneral.Add(() => checkBox.Checked = get(userSettings));
            pnlGeneral.Controls.Add(checkBox);
        }

        /// <summary>
        /// One block per microphone family, one row per button: the button, its action and, for
        /// "Insert Text", the text to insert.
        /// </summary>
        private void BindButtonMaps()
        {
            tblButtons.SuspendLayout();
            tblButtons.Controls.Clear();
            // Null settings or null maps give an empty loop and leave the table empty.
            foreach (var mapSet in userSettings?.MicrophoneButtonMaps ?? new ButtonMapSet[0])
            {
                var family = new Label { Text = mapSet.MicrophoneFamilyName, AutoSize = true, Margin = new Padding(3, 9, 3, 3) };
                tblButtons.Controls.Add(family);
                // Spanning all three columns makes the next row start at the first column.
                tblButtons.SetColumnSpan(family, 3);

                foreach (var map in mapSet.ButtonMaps ?? new ButtonMap[0])
                {
                    var cmbAction = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
                    cmbAction.Items.AddRange(ButtonActions);
                    // An action this version does not know is kept and shown as it is.
                    if (!string.IsNullOrEmpty(map.Action) && !ButtonActions.Contains(map.Action))
                        cmbAction.Items.Add(map.Action);
                    // A null or empty action shows "None", but map.Action is left unchanged until
                    // the user picks something.
                    cmbAction.SelectedItem = string.IsNullOrEmpty(map.Action) ? "None" : map.Action;

                    // The box is enabled only for the exact action "Insert Text".
                    var txtParameter = new TextBox { Width = 200, Text = map.Parameter ?? string.Empty, Enabled = map.Action == "Insert Text" };

                    cmbAction.SelectedIndexChanged += (s, e) =>
                    {
                        // This follows the combo on every change, including while loading.
                        txtParameter.Enabled = (string)cmbAction.SelectedItem == "Insert Text";
                        // For example, if map.Action is null and the user picks "None", "None"
                        // differs from null, so "None" is written and Change is raised.
                        if (!loading && (string)cmbAction.SelectedItem != map.Action)
                        {
                            map.Action = (string)cmbAction.SelectedItem;
                            OnChange(nameof(UserSettings.MicrophoneButtonMaps));
                        }
                    };
                    // The text is taken when the box is left, so typing does not save per key.
                    txtParameter.Leave += (s, e) =>
                    {
                        // No loading check is needed because Leave only comes from focus. A null
                        // Parameter counts as empty, so leaving an untouched empty box raises
                        // nothing.
                        if (txtParameter.Text != (map.Parameter ?? string.Empty))
                        {
                            map.Parameter = txtParameter.Text;
                            // Any row's edit is reported as the whole MicrophoneButtonMaps
                            // property.
                            OnChange(nameof(UserSettings.MicrophoneButtonMaps));
                        }
                    };

                    // The three cells go in row order, and the panel fills columns left to right.
                    tblButtons.Controls.Add(new Label { Text = map.Button, AutoSize = true, Anchor = AnchorStyles.Left });
                    tblButtons.Controls.Add(cmbAction);
                    tblButtons.Controls.Add(txtParameter);
                }
            }
            tblButtons.ResumeLayout();
        }

        private void SetEnabled()
        {
            pnlGeneral.Enabled = userSettings != null;
            // If settings or maps are null, the lifted comparison with 0 is false and the section
            // is hidden. An empty array hides it too.
            lblButtons.Visible = tblButtons.Visible = userSettings?.MicrophoneButtonMaps?.Length > 0;
            // Repeats Type's rule so the constructor and the UserSettings setter leave the engine
            // section consistent.
            lblEngine.Visible = pnlEngine.Visible = pnlEngine.Controls.Count > 0;
        }

        private void OnChange(string settingName)
        {
            Change?.Invoke(this, new UserSettingsChangeEventArgs(settingName));
        }
    }
}
