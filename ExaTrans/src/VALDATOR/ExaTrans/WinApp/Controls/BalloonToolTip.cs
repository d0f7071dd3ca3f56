using System.Drawing;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Controls
{
    /// <summary>
    /// A balloon tip over an owner control, used to show the live dictation hypothesis. Set
    /// strTitle, strText and icon, then Show at a point in the owner's client coordinates.
    /// </summary>
    public class BalloonToolTip
    {
        private readonly Control owner;
        private ToolTip toolTip;

        public string strTitle = string.Empty;

        public string strText = string.Empty;

        public ToolTipIcon icon = ToolTipIcon.None;

        public BalloonToolTip(Control owner)
        {
            this.owner = owner;
        }

        public void Create()
        {
            toolTip?.Dispose();
            toolTip = new ToolTip { IsBalloon = true, UseAnimation = false, UseFading = false, ShowAlways = true };
        }

        /// <summary>
        /// Shows the tip at the point; with stay, it stays until Hide, otherwise it goes after five
        /// seconds.
        /// </summary>
        public void Show(Point location, bool stay)
        {
            if (toolTip == null)
                Create();
            toolTip.ToolTipTitle = strTitle;
            toolTip.ToolTipIcon = icon;
            if (stay)
                toolTip.Show(strText, owner, location);
            else
                toolTip.Show(strText, owner, location, 5000);
        }

        public void Hide()
        {
            toolTip?.Hide(owner);
        }
    }
}
