using Nuance.SpeechAnywhere.Custom;
using System;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp.Dragon360
{
    /// <summary>
    /// Lets the DS360 speech session read and write the report editor: its text, its selection
    /// and replacing the selection with recognised text. Every call runs on the editor's UI
    /// thread, waiting for the result when it comes from another thread. Text it writes is
    /// handed to textChanged, as the editor's other engines report their edits.
    /// </summary>
    public class CustomTxTextControl : ICustomTextControl
    {
        private readonly TextControl textControl;
        private readonly Action textChanged;

        public CustomTxTextControl(TextControl textControl, Action textChanged)
        {
            this.textControl = textControl ?? throw new ArgumentNullException(nameof(textControl));
            this.textChanged = textChanged;
        }

        public string GetText() => OnUiThread(() => textControl.Text);

        public int GetSelectionStart() => OnUiThread(() => textControl.Selection.Start);

        public int GetSelectionLength() => OnUiThread(() => textControl.Selection.Length);

        public void SetSelection(int start, int length)
        {
            OnUiThread(() =>
            {
                textControl.Select(start, length);
                return true;
            });
        }

        public void ReplaceSelection(string text)
        {
            OnUiThread(() =>
            {
                textControl.Selection.Text = text ?? string.Empty;
                textChanged?.Invoke();
                return true;
            });
        }

        private T OnUiThread<T>(Func<T> func)
        {
            if (textControl.IsHandleCreated && textControl.InvokeRequired)
            {
                return (T)textControl.Invoke(func);
            }
            return func();
        }
    }
}
