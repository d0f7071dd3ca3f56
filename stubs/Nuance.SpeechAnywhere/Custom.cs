// Stand-in for Nuance's DS360 SpeechKit (Nuance.SpeechAnywhere): the custom-control contract and the VUI controller.
using System;
using System.Collections.Generic;
using System.Threading;
using Nuance.SpeechAnywhere.Events;
using Nuance.SpeechAnywhere.MedRad;
using Nuance.SpeechAnywhere.Session;

namespace Nuance.SpeechAnywhere.Custom
{
    // What a custom text control must offer so that recognized text can be written into it. The
    // stand-in calls every member on the UI thread.
    public interface ICustomTextControl
    {
        // Whole plain text of the control.
        string GetText();

        // Current selection: start (0-based index into GetText()) and length (0 = caret only).
        int GetSelectionStart();
        int GetSelectionLength();

        // Select length characters from start (length 0 places the caret at start).
        void SetSelection(int start, int length);

        // Replace the current selection with text; inserts at the caret when nothing is selected.
        void ReplaceSelection(string text);
    }

    // Binds custom controls to the shared session. After Open, the session "hears" the lines of
    // STUB_SPEECH_FILE and each is written into the first opened control.
    public class VuiController
    {
        private readonly Dictionary<ICustomTextControl, string> conceptNames = new Dictionary<ICustomTextControl, string>();
        private ICustomTextControl[] controls = new ICustomTextControl[0];
        private SynchronizationContext uiContext;

        public string Language { get; set; }

        public bool Focused { get; set; }

        public void SetConceptName(ICustomTextControl control, string conceptName)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));
            conceptNames[control] = conceptName;
        }

        public void Open(ICustomTextControl[] controls)
        {
            if (controls == null)
                throw new ArgumentNullException(nameof(controls));
            if (!SharedSession.IsOpen)
                throw new InvalidOperationException("The shared session is not open.");
            this.controls = (ICustomTextControl[])controls.Clone();
            uiContext = SynchronizationContext.Current;
            SharedSession.StartDictation(this, SpeechFeed.ReadLines());
        }

        // Runs action on the thread that called Open (the UI thread of a WinForms program).
        internal void Post(Action action)
        {
            if (uiContext != null)
                uiContext.Send(_ => action(), null);
            else
                action();
        }

        // Writes one recognized utterance into the first opened control, replacing its selection
        // and leaving the caret after the new text.
        internal void Deliver(string utterance)
        {
            if (controls.Length == 0)
                return;
            ICustomTextControl target = controls[0];
            Post(() =>
            {
                int start = target.GetSelectionStart();
                target.GetSelectionLength();
                string text = DictationFormatter.Format(target.GetText() ?? string.Empty, start, utterance);
                target.ReplaceSelection(text);
                target.SetSelection(start + text.Length, 0);
            });
        }
    }
}
