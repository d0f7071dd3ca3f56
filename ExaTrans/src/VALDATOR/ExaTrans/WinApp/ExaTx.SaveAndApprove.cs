/*
 * Saves and approves the report open in the text control, and handles the buttons that leave, skip
 * or advance a study. Most button handlers go through ProcessSave or SaveAndCloseStudy into
 * GatherInfoForPost, which copies the editor's formatted and plain text into txTransText and
 * txTransPlainText; PostTrans then sends that text to the server. It updates the report when the
 * study already has a transcription id and creates it otherwise. The "from" string passes
 * unchanged from each handler to the API call and names the kind of save. Approve-next posts
 * through PostTransAsync instead and reloads the launch URL with the next study id.
 */
using Microsoft.Extensions.Logging;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.Extensions;
using MetroFramework.Controls;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using RestSharp;
using TXTextControl;

namespace VALDATOR.ExaTrans.WinApp
{
	public partial class ExaTx : System.Windows.Forms.Form
	{
		/// <summary>
		/// Posts txTransText and txTransPlainText, so GatherInfoForPost must fill them first. It
		/// returns true only when the reply has no error key, no EBADCSRFTOKEN code and, for a new
		/// save, no EXISTS message. Any exception is logged and gives false.
		/// </summary>
		private bool PostTrans(string from)
		{
			logger.LogDebug("PostTrans({From})", from);

			bool isOperationSuccessful = false;
			try
			{
				double reportCount = Convert.ToDouble(cmbReportCount.SelectedItem);

				// The contact id wins when it is set: contact id 12 with radiology id 5 sends 12,
				// and contact id 0 sends 5.
				int selected_special_for_trans_history = TranscriptionObj.provider_radiology_contact_id > 0 ?
						TranscriptionObj.provider_radiology_contact_id : TranscriptionObj.provider_radiology_id;

				// A positive transcription_id means the report already exists on the server and is
				// updated. Id 0, for a new report or a freshly started addendum, creates one.
				if (TranscriptionObj.transcription_id > 0)
				{
					Dictionary<string, dynamic> htResult = api.UpdateTranscription(TranscriptionObj.patient_id, TranscriptionObj.study_id,
						TranscriptionObj.order_id, TranscriptionObj.url, TranscriptionObj.host_name, txTransText, TranscriptionObj.text_type,
						user_id, TranscriptionObj.patient_name, TranscriptionObj.addendum_no, TranscriptionObj.transcription_type, TranscriptionObj.session_id,
						TranscriptionObj.transcription_id, TranscriptionObj.company_id, TranscriptionObj.client_ip, TranscriptionObj.user_id, TranscriptionObj.study_status,
						from, TranscriptionObj.exatrans_launched_from, selected_special_for_trans_history, TranscriptionObj.provider_radiology_id,
						TranscriptionObj.referring_phy_id, TranscriptionObj.specialist_id, TranscriptionObj.facility_id,
						txTransPlainText, reportCount);

					if (htResult.ContainsKey("error"))
					{
						htResult.TryGetValue("error", out var error);
						// An invalid session ends work on the study. The form is cleared, disabled
						// and minimized, the viewer is closed, and false is returned without
						// reaching the success step.
						if (error == "INVALID_SESSION")
						{
							ClearTextBoxesLabels(true);
							lblStatus.Text = "";
							disableButtons();
							WindowState = FormWindowState.Minimized;
							CloseViewer();
							return isOperationSuccessful;
						}
						else
						{
							lblStatus.Text = "Error occured while processing request";
						}
					}
					else if (htResult.ContainsKey("code") && (htResult["code"] == "EBADCSRFTOKEN"))
					{
						// This check is reached only when the reply has no error key, and it
						// leaves the post counted as failed.
						lblStatus.Text = "Error: CSRF token is invalid";
					}
					else
					{
						isOperationSuccessful = true;
					}
				}

				else
				{
					Dictionary<string, dynamic> htResult = api.SaveTranscriptionData(TranscriptionObj.patient_id, TranscriptionObj.study_id, TranscriptionObj.order_id,
						TranscriptionObj.url, TranscriptionObj.host_name, txTransText, TranscriptionObj.text_type, user_id, TranscriptionObj.patient_name, TranscriptionObj.addendum_no,
						TranscriptionObj.transcription_type,
						TranscriptionObj.session_id, TranscriptionObj.company_id, TranscriptionObj.client_ip, TranscriptionObj.user_id, TranscriptionObj.study_status,
						from, TranscriptionObj.exatrans_launched_from, selected_special_for_trans_history, TranscriptionObj.provider_radiology_id, TranscriptionObj.referring_phy_id,
						TranscriptionObj.specialist_id, TranscriptionObj.facility_id, txTransPlainText, reportCount);

					if (htResult.ContainsKey("error"))
					{
						htResult.TryGetValue("error", out var error);
						if (error == "INVALID_SESSION")
						{
							ClearTextBoxesLabels(true);
							lblStatus.Text = "";
							disableButtons();
							WindowState = FormWindowState.Minimized;
							CloseViewer();
							return isOperationSuccessful;
						}
						else
						{
							lblStatus.Text = "Error occured while processing request";
						}
					}
					else if (htResult.ContainsKey("code") && (htResult["code"] == "EBADCSRFTOKEN"))
					{
						lblStatus.Text = "Error: CSRF token is invalid";
					}
					else
					{
						// Only the create path checks this. If the first result item carries msg
						// EXISTS, the user is told the template is already in use, and the save
						// counts as failed.
						if (htResult.ContainsKey("result") && htResult["result"][0].ContainsKey("msg") && htResult["result"][0]["msg"] == "EXISTS")
						{
							lblStatus.Text = "";
							this.ShowMessageBox("Template is already used in current study");
						}
						else
						{
							isOperationSuccessful = true;
						}
					}
				
				}

				if (isOperationSuccessful)
				{
					lblStatus.Text = "Record Updated Successfully";
					// Runs only after a successful post. The change flag on TranscriptionObj is
					// cleared afterwards, so the text just sent no longer counts as unsaved.
					UpdateTransObj(TranscriptionObj.patient_id, TranscriptionObj.study_id, TranscriptionObj.order_id,
						TranscriptionObj.url, TranscriptionObj.host_name, TranscriptionObj.screen_name, TranscriptionObj.transcription_type);
					TranscriptionObj.bTxChanged = false;
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Unable to PostTrans");
			}

			return isOperationSuccessful;
		}

		/// <summary>
		/// Saves the editor's report with the given save type (see ApiCalls' save_type cases).
		/// </summary>
		private bool ProcessSave(string from)
		{
			// Always posts; GatherInfoForPost with post set to true returns PostTrans's result.
			return GatherInfoForPost(true, from);
		}

		/// <summary>
		/// Takes the report from the editor into txTransText (in the study's text_type) and
		/// txTransPlainText, then posts it when post is set.
		/// </summary>
		private bool GatherInfoForPost(bool post, string from)
		{
			logger.LogDebug("GatherInfoForPost({Post}, {From})", post, from);
			try
			{
				// Both texts are read before anything is sent. If either read throws, nothing is
				// posted and the method returns false.
				txTransText = GetText();
				txTransPlainText = textControl1.Text;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Unable to GatherInfoForPost");
				return false;
			}
			logger.LogInformation("Report of study {StudyId} gathered ({From}): {Length} characters", TranscriptionObj.study_id, from, txTransPlainText.Length);
			// With post false this returns true once the text is gathered, which lets
			// DoApproveNext do the post asynchronously itself.
			return !post || PostTrans(from);
		}

		/// <summary>
		/// Saves with the given type and, on success, leaves the study: the editor is cleared and
		/// unlocked, the buttons disabled, the window minimized and the viewer closed.
		/// </summary>
		private bool SaveAndCloseStudy(string from)
		{
			// A new report needs typed content; an existing one may be saved unchanged.
			if (TranscriptionObj.transcription_id == 0 && !CheckBlank())
				return false;
			// A failed save returns early, so the study stays open and the form's bTxChanged keeps
			// its value for a retry.
			if (!ProcessSave(from))
				return false;
			// Clears the form-level flag. PostTrans has already cleared the flag on
			// TranscriptionObj.
			bTxChanged = false;
			disableButtons();
			CloseViewer();
			MinimizeWindow();
			return true;
		}

		private void DoApprove()
		{
			// When called off the UI thread, the method queues itself on the UI thread with
			// BeginInvoke and returns, so form controls are touched only there.
			if (InvokeRequired)
			{
				BeginInvoke(new GetApproveEvent(DoApprove));
				return;
			}
			logger.LogDebug("DoApprove()");
			// The Approve button's Enabled state gates approval even when the method is reached
			// through the delegate rather than a click.
			if (!btnApprove.Enabled || !CheckBeforeApprove())
				return;
			// isApprove records whether the approving save and close succeeded.
			isApprove = SaveAndCloseStudy("StudyApprove");
		}

		/// <summary>
		/// Approves, then opens the next study the server names; with none, leaves the study.
		/// </summary>
		private async void DoApproveNext()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new GetApproveNextEvent(DoApproveNext));
				return;
			}
			logger.LogDebug("DoApproveNext()");
			if (!btnApproveNext.Enabled || !CheckBeforeApprove())
				return;
			if (TranscriptionObj.transcription_id == 0 && !CheckBlank())
				return;
			// The text is gathered without posting, then the awaited PostTransAsync sends it
			// without blocking the UI thread. A failure at either step returns and keeps the study
			// open.
			if (!GatherInfoForPost(false, "StudyApproveNext") || !await PostTransAsync("StudyApproveNext"))
				return;
			isApprove = true;
			bTxChanged = false;
			string nextStudyId = TranscriptionObj.next_study_id;
			// An id of "0" counts the same as an empty one: there is no next study, so the current
			// one is simply left.
			if (!string.IsNullOrEmpty(nextStudyId) && nextStudyId != "0")
			{
				// The next study opens through the launch URL of this one with its study id swapped.
				LoadUrl(Regex.Replace(rawUrl, @"([?&]study_id=)[^&]*", "${1}" + nextStudyId, RegexOptions.IgnoreCase));
			}
			else
			{
				// Same exit as SaveAndCloseStudy, reached when no next study is named.
				disableButtons();
				CloseViewer();
				MinimizeWindow();
			}
		}

		private void btnApprove_Click(object sender, EventArgs e)
		{
			DoApprove();
		}

		private void btnApproveNext_Click(object sender, EventArgs e)
		{
			StopEvent();
			DoApproveNext();
		}

		private void btnDoNotApprove_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnDoNotApprove_Click()");
			// Saves with the not-approve type and leaves the study on success; isApprove is not
			// touched.
			SaveAndCloseStudy("StudyNotApprove");
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnSave_Click()");
			if (ProcessSave("save"))
				bTxChanged = false;
		}

		private void btnPrelimApprove_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnPrelimApprove_Click()");
			// The study is left once pre-approved, so nothing is autosaved over it; bPrelimStatus
			// is not set here, or autosave would stay off for every study opened later.
			SaveAndCloseStudy("StudyPreApprove");
		}

		/// <summary>
		/// Skips the study: the server is told through the skip lock, then the study is left.
		/// </summary>
		private void btnSkip_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnSkip_Click()");
			StopEvent();
			// Skipping posts nothing, so unsaved edits are not sent before the viewer closes.
			StudyLock("skip_study");
			disableButtons();
			CloseViewer();
			MinimizeWindow();
		}

		private void btnSubmitForReview_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnSubmitForReview_Click()");
			SaveAndCloseStudy("SubmitForReview");
		}

		private void btnSubmitForReviewNext_Click(object sender, EventArgs e)
		{
			logger.LogDebug("btnSubmitForReviewNext_Click()");
			StopEvent();
			// Same save type as Submit for Review; the only difference is the StopEvent call
			// first.
			SaveAndCloseStudy("SubmitForReview");
		}

		private void btnTranSave_Click(object sender, EventArgs e)
		{
			// Shares the plain save path, including its "save" type.
			btnSave_Click(sender, e);
		}

		/// <summary>
		/// Wet read: the preliminary approval of a pre-read study.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			btnPrelimApprove_Click(sender, e);
		}

		/// <summary>
		/// Starts an addendum to the approved report: a new, empty transcription of type "A" with
		/// the next addendum number, editable and autosaved like a draft.
		/// </summary>
		private void StartAddendum()
		{
			logger.LogDebug("StartAddendum()");
			// Example: addendum_no 2 becomes 3. Resetting transcription_id to 0 makes the next
			// PostTrans take the create path for the addendum.
			TranscriptionObj.addendum_no += 1;
			TranscriptionObj.transcription_id = 0;
			TranscriptionObj.transcription_type = "A";
			TranscriptionObj.text_type = "RT";
			textControl1.Text = string.Empty;
			textControl1.EditMode = TXTextControl.EditMode.Edit;
			isAddendum = true;
			doAutoSave = true;
			bTxChanged = false;
			LoadFont();
			// Hides the buttons that start an addendum and shows the buttons that save, submit or
			// approve it.
			btnAddAddendRad.Visible = btnAddAddendTrans.Visible = false;
			btnAddendApprove.Visible = btnAddendSaveRad.Visible = btnAddendApprove.Enabled = btnAddendSaveRad.Enabled = true;
			btnAddendSR.Visible = btnAddendTransSave.Visible = true;
			textControl1.Focus();
		}

		private void btnAddAddendRad_Click(object sender, EventArgs e)
		{
			StartAddendum();
		}

		private void btnAddAddendTrans_Click(object sender, EventArgs e)
		{
			StartAddendum();
		}

		private void btnAddendSaveRad_Click(object sender, EventArgs e)
		{
			// The radiologist's and the transcriber's addendum saves differ only in the type sent
			// to the server.
			if (ProcessSave("AddendumSaveRad"))
				bTxChanged = false;
		}

		private void btnAddendTransSave_Click(object sender, EventArgs e)
		{
			if (ProcessSave("AddendumSaveTran"))
				bTxChanged = false;
		}

		private void btnAddendSR_Click(object sender, EventArgs e)
		{
			SaveAndCloseStudy("AddendumSubmitForReviewTran");
		}

		private void btnAddendApprove_Click(object sender, EventArgs e)
		{
			// Unlike DoApprove, this path does not check whether the button is enabled; only
			// CheckBeforeApprove gates it.
			if (CheckBeforeApprove())
				isApprove = SaveAndCloseStudy("AddendumApproveRad");
		}



	}


}
