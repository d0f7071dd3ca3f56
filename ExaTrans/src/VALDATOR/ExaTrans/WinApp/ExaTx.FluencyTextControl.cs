/*
 * Registers this form's text editor with an FDLink text control server and answers the server's
 * callbacks for text, word context, selection, formatting, clipboard and undo. CreateFDTextControl
 * keeps a registration whose stored session id the server still knows; otherwise it registers
 * again, attaches the handlers below to the returned control and stores its session id. Each
 * handler runs itself on the UI thread through Invoke before reading or changing textControl1. The
 * insert, format, delete, cut and paste handlers also set bTxChanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FDLink;
using Microsoft.Extensions.Logging;

namespace VALDATOR.ExaTrans.WinApp
{
	public partial class ExaTx : Form
	{
		public void CreateFDTextControl()
		{
			logger.LogDebug("CreateFDTextControl()");
			try
			{
				// A session id that the server still reports as registered means the handlers are
				// already attached, so the method returns without attaching them twice. A stale id
				// is cleared and registration runs again.
				if (!string.IsNullOrWhiteSpace(this.mSessionId))
				{
					if (this._textControlServer.IsTextControlRegistered(this.mSessionId))
					{
						return;
					}
					this.mSessionId = string.Empty;
				}
				// Registers under the form's Name.
				this._textControl = (FDLink.TextControl)this._textControlServer.RegisterTextControl(base.Name);
				this._textControl.DoGetText += new FDLink.GetTextDelegate(this.GetText);
				this._textControl.DoGetTextLength += new FDLink.GetTextLengthDelegate(this.GetTextLength);
				this._textControl.DoGetLeftContext += new FDLink.GetContextDelegate(this.GetLeftContext);
				this._textControl.DoGetRightContext += new FDLink.GetContextDelegate(this.GetRightContext);
				this._textControl.DoGetSelectedText += new FDLink.GetSelectedTextDelegate(this.GetSelectedText);
				this._textControl.DoInsertText += new FDLink.InsertTextDelegate(this.InsertText);
				this._textControl.DoFormatText += new FormatTextDelegate(this.FormatText);
				this._textControl.DoGetSelection += new FDLink.GetSelectionDelegate(this.GetSelection);
				this._textControl.DoSetSelection += new FDLink.SetSelectionDelegate(this.SetSelection);
				this._textControl.DoDeleteSelection += new FDLink.DeleteSelectionDelegate(this.DeleteSelection);
				this._textControl.DoCut += new FDLink.ClipboardOperationDelegate(this.Cut);
				this._textControl.DoCopy += new FDLink.ClipboardOperationDelegate(this.Copy);
				this._textControl.DoPaste += new FDLink.ClipboardOperationDelegate(this.Paste);
				this._textControl.DoUndo += new FDLink.UndoDelegate(this.Undo);
				// The session id is stored only after all handlers are attached. If any step
				// throws, the id stays empty and the next call retries from scratch.
				this.mSessionId = this._textControl.GetSessionId();
			}
			catch (Exception ex)
			{
				// Both fields are reset on failure so that no half-built control or stale id
				// survives into the next call.
				this.mSessionId = string.Empty;
				this._textControl = null;
				logger.LogError(ex, "Unable to CreateFDTextControl");
			}
		}

		// Fluency Direct calls these from its own threads; each one runs on the UI thread, through
		// Invoke with the nested delegate, so the out values come back to the caller.

		private void GetText(int length, out string text)
		{
			if (InvokeRequired)
			{
				// Invoke writes the out value back into this array, so slot 1 holds null only
				// until the UI-thread call fills it.
				object[] args = { length, null };
				Invoke(new GetTextDelegate(GetText), args);
				text = (string)args[1];
				return;
			}
			string all = textControl1.Text;
			// A negative length, or one at or past the end, returns the whole text. For "abcdef",
			// a length of 3 gives "abc", while 10 or -1 gives "abcdef".
			text = length >= 0 && length < all.Length ? all.Substring(0, length) : all;
		}

		private void GetTextLength(out int length)
		{
			if (InvokeRequired)
			{
				object[] args = { 0 };
				Invoke(new GetTextLengthDelegate(GetTextLength), args);
				length = (int)args[0];
				return;
			}
			length = textControl1.Text.Length;
		}

		/// <summary>
		/// Up to wordCount words before the selection.
		/// </summary>
		private void GetLeftContext(int wordCount, out string context)
		{
			if (InvokeRequired)
			{
				object[] args = { wordCount, null };
				Invoke(new GetContextDelegate(GetLeftContext), args);
				context = (string)args[1];
				return;
			}
			// The selection start is clamped to the text length so that Substring cannot run past
			// the end.
			string before = textControl1.Text.Substring(0, Math.Min(textControl1.Selection.Start, textControl1.Text.Length));
			string[] words = before.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Keeps the last wordCount words, rejoined with single spaces. For "the quick  brown
			// fox" with the caret at the end and wordCount 2, there are 4 words, 2 are skipped,
			// and the result is "brown fox". A wordCount larger than the word count skips nothing.
			context = string.Join(" ", words.Skip(Math.Max(0, words.Length - wordCount)));
		}

		/// <summary>
		/// Up to wordCount words after the selection.
		/// </summary>
		private void GetRightContext(int wordCount, out string context)
		{
			if (InvokeRequired)
			{
				object[] args = { wordCount, null };
				Invoke(new GetContextDelegate(GetRightContext), args);
				context = (string)args[1];
				return;
			}
			string text = textControl1.Text;
			// Context starts at the end of the selection (start plus length), clamped to the text
			// length.
			string after = text.Substring(Math.Min(textControl1.Selection.Start + textControl1.Selection.Length, text.Length));
			// Takes the first wordCount words after the selection. A negative wordCount becomes 0
			// and yields an empty string.
			context = string.Join(" ", after.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Take(Math.Max(0, wordCount)));
		}

		private void GetSelectedText(out string selectedText)
		{
			if (InvokeRequired)
			{
				object[] args = { null };
				Invoke(new GetSelectedTextDelegate(GetSelectedText), args);
				selectedText = (string)args[0];
				return;
			}
			selectedText = textControl1.Selection.Text;
		}

		private void InsertText(string text)
		{
			if (InvokeRequired)
			{
				Invoke(new InsertTextDelegate(InsertText), text);
				return;
			}
			// Setting the selection's text replaces the selected range, or inserts at the caret
			// when the length is 0.
			textControl1.Selection.Text = text;
			bTxChanged = true;
		}

		private void FormatText(TextFormat format)
		{
			if (InvokeRequired)
			{
				Invoke(new FormatTextDelegate(FormatText), format);
				return;
			}
			// Each style is set or cleared from its flag, so any style missing from format is
			// turned off on the selection.
			textControl1.Selection.Bold = (format & TextFormat.Bold) != 0;
			textControl1.Selection.Italic = (format & TextFormat.Italic) != 0;
			textControl1.Selection.Underline = (format & TextFormat.Underline) != 0 ? TXTextControl.FontUnderlineStyle.Underline : TXTextControl.FontUnderlineStyle.Normal;
			bTxChanged = true;
		}

		private void GetSelection(out int selectionStart, out int selectionLength)
		{
			if (InvokeRequired)
			{
				object[] args = { 0, 0 };
				Invoke(new GetSelectionDelegate(GetSelection), args);
				selectionStart = (int)args[0];
				selectionLength = (int)args[1];
				return;
			}
			selectionStart = textControl1.Selection.Start;
			selectionLength = textControl1.Selection.Length;
		}

		private void SetSelection(int selectionStart, int selectionLength)
		{
			if (InvokeRequired)
			{
				Invoke(new SetSelectionDelegate(SetSelection), selectionStart, selectionLength);
				return;
			}
			textControl1.Select(selectionStart, selectionLength);
		}

		private void DeleteSelection()
		{
			if (InvokeRequired)
			{
				Invoke(new DeleteSelectionDelegate(DeleteSelection));
				return;
			}
			// Assigning an empty string removes the selected range.
			textControl1.Selection.Text = string.Empty;
			bTxChanged = true;
		}

		private void Cut()
		{
			if (InvokeRequired)
			{
				Invoke(new ClipboardOperationDelegate(Cut));
				return;
			}
			textControl1.Cut();
			bTxChanged = true;
		}

		private void Copy()
		{
			if (InvokeRequired)
			{
				Invoke(new ClipboardOperationDelegate(Copy));
				return;
			}
			textControl1.Copy();
		}

		private void Paste()
		{
			if (InvokeRequired)
			{
				Invoke(new ClipboardOperationDelegate(Paste));
				return;
			}
			textControl1.Paste();
			bTxChanged = true;
		}

		private void Undo()
		{
			if (InvokeRequired)
			{
				Invoke(new UndoDelegate(Undo));
				return;
			}
			textControl1.Undo();
		}
	}
}
