using System;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp.Extensions
{
    /// <summary>
    /// UI helpers that may be called from socket, timer and device threads: each runs its work on
    /// the control's UI thread.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Shows a message box owned by the control's form (so it stays above a TopMost editor),
        /// marshalled to the UI thread; waits for and returns the user's answer.
        /// </summary>
        public static DialogResult ShowMessageBox(this Control control, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            Func<DialogResult> show = () =>
            {
                var owner = control == null || control.IsDisposed ? null : control.FindForm() ?? control;
                return owner != null && owner.Visible
                    ? MessageBox.Show(owner, text, caption, buttons, icon)
                    : MessageBox.Show(text, caption, buttons, icon);
            };
            if (control != null && !control.IsDisposed && control.IsHandleCreated && control.InvokeRequired)
                return (DialogResult)control.Invoke(show);
            return show();
        }

        /// <summary>
        /// Runs the action on the control's UI thread: at once when already there (or before the
        /// handle exists), otherwise queued without waiting.
        /// </summary>
        public static void RunOnUiThread(this Control control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.IsHandleCreated && control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Sets the control's text from any thread.
        /// </summary>
        public static void SetText(this Control control, string text)
        {
            control.RunOnUiThread(() => control.Text = text);
        }
    }
}
