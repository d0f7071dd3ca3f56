using Microsoft.Extensions.Logging;
using MetroFramework.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using VALDATOR.ExaTrans.WinApp.Common;
using VALDATOR.ExaTrans.WinApp.CustomObjects;
using VALDATOR.ExaTrans.WinApp.Extensions;
using VALDATOR.ExaTrans.WinApp.Forms;
using VALDATOR.ExaTrans.WinApp.Managers;
using VALDATOR.ExaTrans.WinApp.Operations;
using VALDATOR.ExaTrans.WinApp.UC;
using VALDATOR.Medscribe.TXTextControl7;
using VALDATOR.Medscribe.Utilities;
using MetroFramework.Controls;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using RestSharp;
using TXTextControl;
using TXTextControl.DocumentServer.Spelling;

namespace VALDATOR.ExaTrans.WinApp
{
	public partial class ExaTx : System.Windows.Forms.Form
	{
		/// <summary>
		/// Saves the editor's report: updates it when transcription_id is set, otherwise creates
		/// it. Returns true only when the server reply holds no "error", no EBADCSRFTOKEN code and,
		/// on create, no EXISTS message.
		/// </summary>
		private bool PostTrans(string from)
		{
			logger.LogDebug("PostTrans({From})", from);

			bool isOperationSuccessful = false;
			try
			{
				double vp = Convert.ToDouble(cmbReportCount.SelectedItem);

				// The contact id wins when it is positive; otherwise the provider radiology id is
				// sent for the transcription history.
				int selected_special_for_trans_history = TranscriptionObj.provider_radiology_contact_id > 0 ?
						TranscriptionObj.provider_radiology_contact_id : TranscriptionObj.provider_radiology_id;

				if (TranscriptionObj.transcription_id > 0)
				{
					Dictionary<string, dynamic> htResult = api.UpdateTranscription(TranscriptionObj.patient_id, TranscriptionObj.study_id,
						TranscriptionObj.order_id, TranscriptionObj.url, TranscriptionObj.host_name, txTransText, TranscriptionObj.text_type,
						user_id, TranscriptionObj.patient_name, TranscriptionObj.addendum_no, TranscriptionObj.transcription_type, TranscriptionObj.session_id,
						TranscriptionObj.transcription_id, TranscriptionObj.company_id, TranscriptionObj.client_ip, TranscriptionObj.user_id, TranscriptionObj.study_status,
						from, TranscriptionObj.exatrans_launched_from, selected_special_for_trans_history, TranscriptionObj.provider_radiology_id,
						TranscriptionObj.referring_phy_id, TranscriptionObj.specialist_id, TranscriptionObj.facility_id,
						txTransPlainText, vp);

					if (htResult.ContainsKey("error"))
					{
						htResult.TryGetValue("error", out var obj);
						// An expired session ends the edit. Fields are cleared, buttons disabled,
						// the window minimized and the viewer closed, with no success message.
						if (obj == "INVALID_SESSION")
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
						TranscriptionObj.specialist_id, TranscriptionObj.facility_id, txTransPlainText, vp);

					if (htResult.ContainsKey("error"))
					{
						htResult.TryGetValue("error", out var obj);
						if (obj == "INVALID_SESSION")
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
						// Only the create path checks for EXISTS, which means the chosen template
						// is already used in this study. The method then returns false and leaves
						// bTxChanged set.
						if (htResult.ContainsKey("result") && htResult["result"][0].ContainsKey("msg") && htResult["result"][0]["msg"] == "EXISTS")
						{
							lblStatus.Text = "";
							Control control = this;
							ControlExtensions.ShowMessageBox(control, "Template is already used in current study");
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
					// The editor's state is reloaded from the server only after a save the server
					// accepted. Clearing bTxChanged afterwards marks the text as saved, so a
					// failed save keeps the unsaved flag.
					UpdateTransObj(TranscriptionObj.patient_id, TranscriptionObj.study_id, TranscriptionObj.order_id,
						TranscriptionObj.url, TranscriptionObj.host_name, TranscriptionObj.screen_name, TranscriptionObj.transcription_type);
					TranscriptionObj.bTxChanged = false;
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a failed API call, is logged here, and the method
				// returns false without changing the status label.
				logger.LogError(ex, "Unable to PostTrans");
			}

			return isOperationSuccessful;
		}



	}


}
