using System;
using System.Windows.Forms;
using FDLink;
using Microsoft.Extensions.Logging;

namespace VALDATOR.ExaTrans.WinApp
{
	public partial class ExaTx : Form
	{
		/// <summary>
		/// Registers this form's editor with the dictation server once per live session. Calling it
		/// again while the stored session is still registered does nothing, so handlers are never
		/// attached twice.
		/// </summary>
		public void CreateFDTextControl()
		{
			this.logger.LogDebug("CreateFDTextControl()");
			try
			{
				if (!string.IsNullOrWhiteSpace(this.mSessionId))
				{
					if (this._textControlServer.IsTextControlRegistered(this.mSessionId))
					{
						return;
					}
					// The stored session is no longer registered on the server, so it is dropped
					// and a fresh registration follows.
					this.mSessionId = string.Empty;
				}
				this._textControl = this._textControlServer.RegisterTextControl(base.Name);
				this._textControl.DoGetText += new ExaTx.GetTextDelegate(this.GetText);
				this._textControl.DoGetTextLength += new ExaTx.GetTextLengthDelegate(this.GetTextLength);
				this._textControl.DoGetLeftContext += new ExaTx.GetContextDelegate(this.GetLeftContext);
				this._textControl.DoGetRightContext += new ExaTx.GetContextDelegate(this.GetRightContext);
				this._textControl.DoGetSelectedText += new ExaTx.GetSelectedTextDelegate(this.GetSelectedText);
				this._textControl.DoInsertText += new ExaTx.InsertTextDelegate(this.InsertText);
				this._textControl.DoFormatText += new FormatTextDelegate(this.FormatText);
				this._textControl.DoGetSelection += new ExaTx.GetSelectionDelegate(this.GetSelection);
				this._textControl.DoSetSelection += new ExaTx.SetSelectionDelegate(this.SetSelection);
				this._textControl.DoDeleteSelection += new ExaTx.DeleteSelectionDelegate(this.DeleteSelection);
				this._textControl.DoCut += new ExaTx.ClipboardOperationDelegate(this.Cut);
				this._textControl.DoCopy += new ExaTx.ClipboardOperationDelegate(this.Copy);
				this._textControl.DoPaste += new ExaTx.ClipboardOperationDelegate(this.Paste);
				this._textControl.DoUndo += new ExaTx.UndoDelegate(this.Undo);
				// The session id is stored only after every handler is attached, so a failure
				// part-way leaves no id to reuse.
				this.mSessionId = this._textControl.GetSessionId();
			}
			catch (Exception ex)
			{
				// Clearing both fields makes the next call register from scratch instead of
				// reusing a half-built control.
				this.mSessionId = string.Empty;
				this._textControl = null;
				this.logger.LogError(ex, "Unable to CreateFDTextControl");
			}
		}
	}
}
