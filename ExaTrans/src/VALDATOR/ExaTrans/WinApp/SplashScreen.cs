using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    /// <summary>
    /// The borderless window shown while a study loads, with a progress bar.
    /// </summary>
    public class SplashScreen : Form
    {
        private readonly ProgressBar progressBar;
        private readonly Label label;
        private bool done;

        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            Size = new Size(420, 140);
            BackColor = Color.FromArgb(45, 45, 48);
            label = new Label
            {
                Text = "ExaTrans\r\nLoading study...",
                ForeColor = Color.White,
                Font = new Font(FontFamily.GenericSansSerif, 12f),
                TextAlign = ContentAlignment.MiddleCenter,
                Dock = DockStyle.Fill
            };
            progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 18, Minimum = 0, Maximum = 100 };
            Controls.Add(label);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Sets the bar to percent (0 to 100) and repaints at once, since the loading runs on the
        /// UI thread.
        /// </summary>
        public void UpdateProgress(int percent)
        {
            if (done || IsDisposed)
                return;
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, percent));
            Refresh();
        }

        /// <summary>
        /// Closes the splash; later calls do nothing.
        /// </summary>
        public void Done()
        {
            if (done)
                return;
            done = true;
            if (!IsDisposed)
                Close();
        }
    }
}
