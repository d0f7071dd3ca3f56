using System;
using System.Runtime.InteropServices;
using MModal.Common.WindowsApi;

namespace FDLink
{
    /// <summary>
    /// TextControl implements the default interfaces and
    /// contains event handlers that can be used to override the
    /// default behavior.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
    [ProgId("FDLink.TextControl")]
    [Guid("D6DE9649-BB8D-48fd-A7F1-15883C7F965A")]
    [ComSourceInterfaces(typeof(ITextControlEvents))]
	public class TextControl : ITextControl
    {
        #region Declare Event Handlers


        /// <summary>
        /// Returns the text in the control.  This event handler
        /// should be overridden.  Used for DoGetText below.
        /// </summary>        
        public event GetTextDelegate DoGetText;

        /// <summary>
        /// Returns the length of the text in the control.  This event handler
        /// should be overridden.  Used for DoGetTextLength.
        /// </summary>
        public event GetTextLengthDelegate DoGetTextLength;

        /// <summary>
        /// Returns the left context for the selected text.  This event handler
        /// should be overridden.  Used for DoGetLeftContext below.
        /// </summary>
        public event GetContextDelegate DoGetLeftContext;

        /// <summary>
        /// Returns the right context for the selected text.  This event handler
        /// should be overridden.  Used for DoGetRightContext below.
        /// </summary>
        public event GetContextDelegate DoGetRightContext;

        /// <summary>
        /// Returns the selected text.  This event handler
        /// should be overridden.  Used for DoGetSelectedText below.        
        /// </summary>
        public event GetSelectedTextDelegate DoGetSelectedText;

        /// <summary>
        /// Insert text into the text body.  This event handler
        /// should be overridden.  Used for DoInsertText below.        
        /// </summary>
        public event InsertTextDelegate DoInsertText;

        /// <summary>
        /// Formats text.  This event handler
        /// should be overridden.  Used for DoFormatText.        
        /// </summary>
        public event FormatTextDelegate DoFormatText;

        /// <summary>
        /// Returns the current selection start and length.  This event handler
        /// should be overridden.  Used for DoGetSelection.        
        /// </summary>
        public event GetSelectionDelegate DoGetSelection;

        /// <summary>
        /// Sets the current selection start and length.  This event handler
        /// should be overridden.  Used for DoSetSelection.        
        /// </summary>
        public event SetSelectionDelegate DoSetSelection;

        /// <summary>
        /// Deletes the selection.  This event handler
        /// should be overridden.  Used for DoDeleteSelection.        
        /// </summary>
        public event DeleteSelectionDelegate DoDeleteSelection;

        /// <summary>
        /// Pretends to be 'cut.'  This event handler
        /// should be overridden.  Used for DoCut.        
        /// </summary>
        public event ClipboardOperationDelegate DoCut;

        /// <summary>
        /// Pretends to be 'copy.'  This event handler
        /// should be overridden.  Used for DoCopy.
        /// </summary>
        public event ClipboardOperationDelegate DoCopy;

        /// <summary>
        /// Pretends to be 'paste.'  This event handler
        /// should be overridden.  Used for DoPaste.
        /// </summary>
        public event ClipboardOperationDelegate DoPaste;

        /// <summary>
        /// Performs 'undo.'  This event handler
        /// should be overridden.  Used for DoUndo.
        /// </summary>
        public event UndoDelegate DoUndo;

        /// <summary>
        /// Scrolls up.  This event handler
        /// should be overridden.  Used for DoScrollUp.
        /// </summary>
        public event ScrollDelegate DoScrollUp;

        /// <summary>
        /// Scrolls down.  This event handler
        /// should be overridden.  Used for DoScrollDown.
        /// </summary>
        public event ScrollDelegate DoScrollDown;

        /// <summary>        
        /// Should be overridden, scroll the cursor into view Used for DoScrollCaret.
        /// </summary>
        public event ScrollDelegate DoScrollCaret;

        /// <summary>
        /// Returns the rectangle that the text can be inserted into.  This event handler
        /// should be overridden.  Used for DoGetTextInsertionRectangle.
        /// </summary>
        public event GetTextInsertionRectangleDelegate DoGetTextInsertionRectangle;

        #endregion

        /// <summary>
		/// Creates a TextControl for the given session.
        /// </summary>
        internal TextControl(string sessionId)
        {
			// The constructor is internal and takes a session, so instances come from this
			// assembly and not from COM activation. The activity clock starts at creation.
			_sessionId = sessionId;
			_lastActivityTime = DateTime.Now;
        }
		public string GetSessionId()
		{
			// Reading the session id does not count as activity.
			return _sessionId;
		}
		private string _sessionId;
		/// <summary>
		/// This is set at the start of every ITextControl call, whether or not a handler is
		/// attached, and read by GetInactiveTimeSpan.
		/// </summary>
		private DateTime _lastActivityTime;
		#region implement ITextControl

		/// <summary>
		/// Returns the text content of the control.
        /// </summary>
        public string GetText(int length)
        {
			// Activity is refreshed first, so the call counts even when no handler is attached or
			// the handler throws.
			_lastActivityTime = DateTime.Now;
			// The caller gets an empty string when no handler is attached.
			string text = String.Empty;
			if (DoGetText != null)
			{
				// Only the first subscriber runs. A multicast call would run every handler and
				// keep only the last one's out value. Taking the first gives one defined result
				// and ignores later subscribers. The other members follow the same rule.
				GetTextDelegate del = (GetTextDelegate)
					DoGetText.GetInvocationList()[0];
				// An exception from the handler propagates to the caller, and over COM it reaches
				// the client as a failure HRESULT.
				del(length, out text);
			}
			return text;
        }

        /// <summary>
        /// Returns the length of the text in the control.        
        /// </summary>      
        public int GetTextLength()
        {
			_lastActivityTime = DateTime.Now;
			// The caller gets 0 when no handler is attached.
			int length = 0;
			if (DoGetTextLength != null)
			{
				GetTextLengthDelegate del = (GetTextLengthDelegate)
					DoGetTextLength.GetInvocationList()[0];
				del(out length);
			}
			return length;
        }
        
        /// <summary>
        /// Returns the left context, returns no more than wordCount words        
        /// </summary>        
        public string GetLeftContext(int wordCount)
        {
			_lastActivityTime = DateTime.Now;
			string context = String.Empty;
			if (DoGetLeftContext != null)
			{
				GetContextDelegate del = (GetContextDelegate)
					DoGetLeftContext.GetInvocationList()[0];
				// wordCount is passed through unchanged, so keeping to that many words is up to
				// the handler.
				del(wordCount, out context);
			}
			return context;
        }

        /// <summary>
        /// Returns the right context, returns no more than wordCount words        
        /// </summary>       
        public string GetRightContext(int wordCount)
        {
			_lastActivityTime = DateTime.Now;
			string context = string.Empty;
			if (DoGetRightContext != null)
			{
				GetContextDelegate del = (GetContextDelegate)
					DoGetRightContext.GetInvocationList()[0];
				del(wordCount, out context);
			}
			return context;
        }

        /// <summary>
        /// Returns the text selected in the control        
        /// </summary>        
        public string GetSelectedText()
        {
			_lastActivityTime = DateTime.Now;
			string selectedText = String.Empty;
			if (DoGetSelectedText != null)
			{
				GetSelectedTextDelegate del = (GetSelectedTextDelegate)
					DoGetSelectedText.GetInvocationList()[0];
				del(out selectedText);
			}
			return selectedText;
        }

        /// <summary>
        /// Inserts the specified text into the control
        /// </summary>        
        public void InsertText(string text)
        {
			_lastActivityTime = DateTime.Now;
			if (DoInsertText != null)
			{
				InsertTextDelegate del = (InsertTextDelegate)
					DoInsertText.GetInvocationList()[0];
				// Only the first subscriber sees the text. Null is passed on as it is.
				del(text);
			}
        }

        /// <summary>
        /// Formats the text per the specified format
        /// </summary>      
        public void FormatText(TextFormat format)
        {
			_lastActivityTime = DateTime.Now;
			if (DoFormatText != null)
			{
				FormatTextDelegate del = (FormatTextDelegate)
					DoFormatText.GetInvocationList()[0];
				del(format);
			}
        }

        /// <summary>
        /// Returns the starting position and length of all selected text
        /// </summary>       
        public void GetSelection(out int selectionStart, out int selectionLength)
        {
			_lastActivityTime = DateTime.Now;
			// Out parameters must be assigned before returning, and 0 and 0 is what the caller
			// gets without a handler.
			selectionStart = 0;
			selectionLength = 0;
			if (DoGetSelection != null)
			{
				GetSelectionDelegate del = (GetSelectionDelegate)
					DoGetSelection.GetInvocationList()[0];
				del(out selectionStart, out selectionLength);
			}
        }

        /// <summary>
        /// Set the current selection to the specified start and Length
        /// </summary>        
        public void SetSelection(int selectionStart, int selectionLength)
        {
			_lastActivityTime = DateTime.Now;
			if (DoSetSelection != null)
			{
				SetSelectionDelegate del = (SetSelectionDelegate)
					DoSetSelection.GetInvocationList()[0];
				// The values reach the handler unchecked, so negative or out-of-range values are
				// left to it.
				del(selectionStart, selectionLength);
			}
        }

        /// <summary>
        /// Deletes all selected text
        /// </summary>       
        public void DeleteSelection()
        {
			_lastActivityTime = DateTime.Now;
			if (DoDeleteSelection != null)
			{
				DeleteSelectionDelegate del = (DeleteSelectionDelegate)
					DoDeleteSelection.GetInvocationList()[0];
				// Without a handler the call does nothing except count as activity.
				del();
			}
        }

        /// <summary>
        /// Cut, Copy and Paste only invoke handlers and never touch the clipboard here.
        /// </summary>
        public void Cut()
        {
			_lastActivityTime = DateTime.Now;
			if (DoCut != null)
			{
				ClipboardOperationDelegate del = (ClipboardOperationDelegate)
					DoCut.GetInvocationList()[0];
				del();
			}
        }

        public void Copy()
        {
			_lastActivityTime = DateTime.Now;
			if (DoCopy != null)
			{
				ClipboardOperationDelegate del = (ClipboardOperationDelegate)
					DoCopy.GetInvocationList()[0];
				del();
			}
        }

        public void Paste()
        {
			_lastActivityTime = DateTime.Now;
			if (DoPaste != null)
			{
				ClipboardOperationDelegate del = (ClipboardOperationDelegate)
					DoPaste.GetInvocationList()[0];
				del();
			}
        }

        public void Undo()
        {
			_lastActivityTime = DateTime.Now;
			if (DoUndo != null)
			{
				UndoDelegate del = (UndoDelegate)
					DoUndo.GetInvocationList()[0];
				del();
			}
        }

        public void ScrollUp()
        {
			_lastActivityTime = DateTime.Now;
			if (DoScrollUp != null)
			{
				ScrollDelegate del = (ScrollDelegate)
					DoScrollUp.GetInvocationList()[0];
				del();
			}
        }

        public void ScrollDown()
        {
			_lastActivityTime = DateTime.Now;
			if (DoScrollDown != null)
			{
				ScrollDelegate del = (ScrollDelegate)
					DoScrollDown.GetInvocationList()[0];
				del();
			}
        }

        public void ScrollCaret()
        {
			_lastActivityTime = DateTime.Now;
			if (DoScrollCaret != null)
			{
				ScrollDelegate del = (ScrollDelegate)
					DoScrollCaret.GetInvocationList()[0];
				del();
			}
        }

        public void GetTextInsertionRectangle(out int x, 
            out int y, 
            out int width,
            out int height)
        {
			_lastActivityTime = DateTime.Now;
			// A zero rectangle means either no handler is attached or the handler reported zeros.
			x = 0;
			y = 0;
			width = 0;
			height = 0;
			if (DoGetTextInsertionRectangle != null)
			{
				GetTextInsertionRectangleDelegate del = (GetTextInsertionRectangleDelegate)
					DoGetTextInsertionRectangle.GetInvocationList()[0];
				 del(out x, out y, out width, out height);
			}

        }

		public TimeSpan GetInactiveTimeSpan()
		{
			// This is the time since the last ITextControl call, or since construction if there
			// was none. For example, with the last call at 30 s and a read at 90 s, it returns 60
			// s. Calling this does not reset the clock.
			return DateTime.Now - _lastActivityTime;
		}
		#endregion
	}
}
