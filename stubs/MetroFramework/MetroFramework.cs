// Stand-in for the MetroFramework WinForms UI library (MetroComboBox, MetroForm, MetroStyleExtender, MetroThemeStyle): plain WinForms controls.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework
{
    public enum MetroThemeStyle
    {
        Default,
        Light,
        Dark
    }
}

namespace MetroFramework.Controls
{
    // A ComboBox whose colours follow the Metro theme unless the UseCustom flags ask for the
    // control's own BackColor/ForeColor.
    public class MetroComboBox : ComboBox
    {
        private MetroThemeStyle theme = MetroThemeStyle.Default;
        private bool useCustomBackColor;
        private bool useCustomForeColor;
        private Color customBackColor = SystemColors.Window;
        private Color customForeColor = SystemColors.WindowText;

        public MetroComboBox()
        {
            ApplyColors();
        }

        [DefaultValue(MetroThemeStyle.Default)]
        public MetroThemeStyle Theme
        {
            get { return theme; }
            set { theme = value; ApplyColors(); }
        }

        [DefaultValue(false)]
        public bool UseCustomBackColor
        {
            get { return useCustomBackColor; }
            set { useCustomBackColor = value; ApplyColors(); }
        }

        [DefaultValue(false)]
        public bool UseCustomForeColor
        {
            get { return useCustomForeColor; }
            set { useCustomForeColor = value; ApplyColors(); }
        }

        // Whether the control takes focus when clicked or tabbed to.
        [DefaultValue(true)]
        public bool UseSelectable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { customBackColor = value; ApplyColors(); }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { customForeColor = value; ApplyColors(); }
        }

        private void ApplyColors()
        {
            bool dark = theme == MetroThemeStyle.Dark;
            base.BackColor = useCustomBackColor ? customBackColor : (dark ? Color.FromArgb(17, 17, 17) : Color.White);
            base.ForeColor = useCustomForeColor ? customForeColor : (dark ? Color.FromArgb(204, 204, 204) : Color.FromArgb(51, 51, 51));
        }
    }
}

namespace MetroFramework.Forms
{
    public class MetroForm : Form
    {
    }
}

namespace MetroFramework.Components
{
    // Extends the controls of a form with Metro styling; here it only joins the form's container
    // so it is disposed with it.
    public class MetroStyleExtender : Component
    {
        public MetroStyleExtender(IContainer container)
        {
            container?.Add(this);
        }
    }
}
