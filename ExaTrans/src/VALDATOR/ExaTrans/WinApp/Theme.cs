/*
 * Holds one color scheme and paints it onto a WinForms control tree. Apply styles a control by its
 * type, then recurses into every child, so calling it on a form themes the whole form.
 * StandardThemes supplies two ready-made schemes, Light and Dark, looked up by name. Those
 * instances are shared and have public setters, so changing one changes it for every later caller.
 */
using MetroFramework;
using MetroFramework.Controls;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp
{
    internal class Theme
    {


        public Color ButtonBackColor { get; set; }

        public Color ButtonForeColor { get; set; }

        public Color ComboBoxBackColor { get; set; }

        public Color ComboBoxForeColor { get; set; }

        public Color ControlBackColor { get; set; }

        public Color ControlForeColor { get; set; }

        public Color TextBoxBackColor { get; set; }

        public Color TextBoxForeColor { get; set; }

        /// <summary>
        /// Only the MetroComboBox branch reads this; it switches the Metro theme between Dark and
        /// Light.
        /// </summary>
        public bool DarkStyle { get; set; }

        public void Apply(Control control)
        {
            // A TextControl keeps its own colors, but the loop below still visits its child
            // controls.
            if (!(control is TextControl))
            {
                // A null or non-string Tag counts as empty. The test is a case-sensitive substring
                // match, so a Tag such as "NoStyleHeader" also opts out. It spares only this
                // control, not its children.
                if (!(control.Tag as string ?? "").Contains("NoStyle"))
                {
                    if (control is Button)
                    {
                        control.BackColor = this.ButtonBackColor;
                        control.ForeColor = this.ButtonForeColor;
                    }
                    else if (control is MetroComboBox mtrcombo)
                    {
                        mtrcombo.BackColor = this.ComboBoxBackColor;
                        mtrcombo.ForeColor = this.ComboBoxForeColor;
                        mtrcombo.Theme = this.DarkStyle ? MetroThemeStyle.Dark : MetroThemeStyle.Light;
                        mtrcombo.UseCustomBackColor = true;
                        mtrcombo.UseCustomForeColor = true;
                    }
                    else if (control is ComboBox)
                    {
                        control.BackColor = this.ComboBoxBackColor;
                        control.ForeColor = this.ComboBoxForeColor;
                    }
                    else if (control is TextBox)
                    {
                        control.BackColor = this.TextBoxBackColor;
                        control.ForeColor = this.TextBoxForeColor;
                    }
                    else if (control is TabControl tabControl)
                    {
                        tabControl.BackColor = this.ControlBackColor;
                        tabControl.ForeColor = this.ControlForeColor;

                        // Each tab page gets ControlBackColor through Apply, which also recurses
                        // into the controls on that page.
                        foreach (TabPage tabPage in tabControl.TabPages)
                        {
                            Apply(tabPage);
                        }
                    }
                    else if (control is DataGridView grdView)
                    {
                        grdView.BackColor = this.ControlBackColor;
                        grdView.ForeColor = this.ControlForeColor;
                        // Cells draw with DefaultCellStyle, so without these two lines the cells
                        // would keep their old colors.
                        grdView.DefaultCellStyle.BackColor = this.ControlBackColor;
                        grdView.DefaultCellStyle.ForeColor = this.ControlForeColor;
                    }
                    else if (control is ButtonBar buttonBar)
                    {
                        buttonBar.BackColor = this.ControlBackColor;
                        buttonBar.ForeColor = this.ControlForeColor;
                        // All three button gradient stops and the gradient background get one
                        // color, so the bar draws flat in ControlBackColor.
                        buttonBar.DisplayColors.BackColor = this.ControlBackColor;
                        buttonBar.DisplayColors.ButtonBackColorBottom = this.ControlBackColor;
                        buttonBar.DisplayColors.ButtonBackColorMiddle = this.ControlBackColor;
                        buttonBar.DisplayColors.ButtonBackColorTop = this.ControlBackColor;
                        
                        buttonBar.DisplayColors.ComboBoxBackColor = this.ComboBoxBackColor;
                        buttonBar.DisplayColors.ForeColor = this.ControlForeColor;
                        buttonBar.DisplayColors.GradientBackColor = this.ControlBackColor;
                    }
                    else
                    {
                        control.BackColor = this.ControlBackColor;
                        control.ForeColor = this.ControlForeColor;
                    }
                }
            }

            // Runs for every control, skipped or not, so the recursion depth equals the nesting
            // depth of the tree.
            foreach (Control child in control.Controls)
            {
                Apply(child);
            }
        }

        /// <summary>
        /// Keys are case-sensitive, and indexing with anything but "Light" or "Dark" throws
        /// KeyNotFoundException. Light follows the Windows system colors. Dark uses grey 34,34,34
        /// for buttons and 50,50,50 for other backgrounds, all with WhiteSmoke text.
        /// </summary>
        public static readonly Dictionary<string, Theme> StandardThemes
            = new Dictionary<string, Theme>
            {
                {
                    "Light",
                    new Theme
                    {
                        DarkStyle = false,
                        ButtonBackColor = SystemColors.Control,
                        ButtonForeColor = SystemColors.ControlText,
                        ComboBoxBackColor = SystemColors.Window,
                        ComboBoxForeColor = SystemColors.ControlText,
                        ControlBackColor = SystemColors.Control,
                        ControlForeColor = SystemColors.ControlText,
                        TextBoxBackColor = SystemColors.Window,
                        TextBoxForeColor = SystemColors.WindowText
                    }
                },
                {
                    "Dark",
                    new Theme
                    {
                        DarkStyle = true,
                        ButtonBackColor = Color.FromArgb(34, 34, 34),
                        ButtonForeColor = Color.WhiteSmoke,
                        ComboBoxBackColor = Color.FromArgb(50, 50, 50),
                        ComboBoxForeColor = Color.WhiteSmoke,
                        ControlBackColor = Color.FromArgb(50, 50, 50),
                        ControlForeColor = Color.WhiteSmoke,
                        TextBoxBackColor = Color.FromArgb(50, 50, 50),
                        TextBoxForeColor = Color.WhiteSmoke
                    }
                }
            };
    }
}
