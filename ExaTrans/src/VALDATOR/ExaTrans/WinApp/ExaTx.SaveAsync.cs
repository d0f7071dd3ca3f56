/*
 * Saves the transcription shown in the form to the server and reports the outcome on the status
 * label. PostTransAsync picks an update call when the transcription already has an id, and a first
 * save otherwise. Both calls send the form's text, its plain text, the report count and the fields
 * held in TranscriptionObj. Both paths read the server response the same way. A success reloads
 * TranscriptionObj through UpdateTransObjAsync and clears its changed flag. For the
 * "StudyApproveNext" save type it also stores the next study id the server returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using VALDATOR.ExaTrans.WinApp.Extensions;

namespace VALDATOR.ExaTrans.WinApp
{
    public partial class ExaTx : Form
    {
        /// <summary>
        /// Returns true only when the server accepted the save; failures set lblStatus or are
        /// logged, and the method returns false instead of throwing. The from argument is sent as
        /// save_type and also chooses whether a next study id is read back.
        /// </summary>
        private async Task<bool> PostTransAsync(string from)
        {
            logger.LogDebug("PostTransAsync({From})", from);

            // Cleared before anything else, so a next study id from an earlier save cannot survive
            // a failed call or a save of another type.
            TranscriptionObj.next_study_id = "";

            bool result = false;

            try
            {
                // A null selection converts to 0; an item that is not numeric throws, which the
                // catch below turns into a false result.
                double reportCount = Convert.ToDouble(cmbReportCount.SelectedItem);
                // Falls back to the provider id when no positive contact id is set; for example,
                // contact 0 and provider 15 sends 15 as provider_contact_id.
                int provider_radiology_contact_id = TranscriptionObj.provider_radiology_contact_id > 0
                    ? TranscriptionObj.provider_radiology_contact_id
                    : TranscriptionObj.provider_radiology_id;

                // A positive transcription_id means the record already exists on the server, so it
                // is updated; zero or less creates a new record.
                if (TranscriptionObj.transcription_id > 0)
                {
                    Dictionary<string, dynamic> response = await api.UpdateTranscriptionAsync(
                     patient_id: TranscriptionObj.patient_id,
                     study_id: TranscriptionObj.study_id,
                     order_id: TranscriptionObj.order_id,
                     url: TranscriptionObj.url,
                     host_name: TranscriptionObj.host_name,
                     content: txTransText,
                     text_type: TranscriptionObj.text_type,
                     created_by: user_id,
                     patient_name: TranscriptionObj.patient_name,
                     addendum_no: TranscriptionObj.addendum_no,
                     transcription_type: TranscriptionObj.transcription_type,
                     session_id: TranscriptionObj.session_id,
                     transcription_id: TranscriptionObj.transcription_id,
                     company_id: TranscriptionObj.company_id,
                     client_ip: TranscriptionObj.client_ip,
                     user_id: TranscriptionObj.user_id,
                     study_status: TranscriptionObj.study_status,
                     save_type: from,
                     exatrans_launched_from: TranscriptionObj.exatrans_launched_from,
                     provider_contact_id: provider_radiology_contact_id,
                     provider_id: TranscriptionObj.provider_radiology_id,
                     referring_phy_id: TranscriptionObj.referring_phy_id,
                     specialist_id: TranscriptionObj.specialist_id,
                     facility_id: TranscriptionObj.facility_id,
                     txPlainText: txTransPlainText,
                     reportCount: reportCount,
                     isViewerOpen: TranscriptionObj.isViewerOpen
                    );

                    // The "error" key is checked before the CSRF code, so a response carrying both
                    // shows the generic error message.
                    if (response.ContainsKey("error") )
                    {
                        lblStatus.Text = "Error occured while processing request";
                    }
                    else if(response.ContainsKey("code") && response["code"] == "EBADCSRFTOKEN")
                    {
                        lblStatus.Text = "Error: CSRF token is invalid";
                    }
                    else
                    {
                        result = true;

                        if (from == "StudyApproveNext")
                        {
                            // Reads the id from the first entry of the result array, so the
                            // response must hold at least one entry with a nextStudyID value.
                            string nextStudyID = response["result"][0]["nextStudyID"].ToString();
                            TranscriptionObj.next_study_id = nextStudyID;
                            logger.LogDebug("Update Approve and Next  - Next StudyID:({next_study_id})", nextStudyID);
                        }
                    }                    
                        
                    
                }
                else
                {
                    // Same arguments as the update call except transcription_id, which a new
                    // record does not have yet.
                    Dictionary<string, dynamic> response = await api.SaveTranscriptionDataAsync(
                    patient_id: TranscriptionObj.patient_id,
                    study_id: TranscriptionObj.study_id,
                    order_id: TranscriptionObj.order_id,
                    url: TranscriptionObj.url,
                    host_name: TranscriptionObj.host_name,
                    content: txTransText,
                    text_type: TranscriptionObj.text_type,
                    created_by: user_id,
                    patient_name: TranscriptionObj.patient_name,
                    addendum_no: TranscriptionObj.addendum_no,
                    transcription_type: TranscriptionObj.transcription_type,
                    session_id: TranscriptionObj.session_id,
                    company_id: TranscriptionObj.company_id,
                    client_ip: TranscriptionObj.client_ip,
                    user_id: TranscriptionObj.user_id,
                    study_status: TranscriptionObj.study_status,
                    save_type: from,
                    exatrans_launched_from: TranscriptionObj.exatrans_launched_from,
                    provider_contact_id: provider_radiology_contact_id,
                    provider_id: TranscriptionObj.provider_radiology_id,
                    referring_phy_id: TranscriptionObj.referring_phy_id,
                    specialist_id: TranscriptionObj.specialist_id,
                    facility_id: TranscriptionObj.facility_id,
                    txPlainText: txTransPlainText,
                    reportCount: reportCount,
                    isViewerOpen: TranscriptionObj.isViewerOpen);

                    
                        if (response.ContainsKey("error"))
						{
							lblStatus.Text = "Error occured while processing request";
						}
						else if (response.ContainsKey("code") && response["code"] == "EBADCSRFTOKEN")
						{
							lblStatus.Text = "Error: CSRF token is invalid";
						}
						else
						{
							// Only the create path checks for an "EXISTS" message in the first
							// result entry; in that case the status is cleared, a dialog is shown
							// and result stays false.
							if (response.ContainsKey("result") && response["result"][0].ContainsKey("msg") && response["result"][0]["msg"] == "EXISTS")
							{
								lblStatus.Text = "";
								this.ShowMessageBox("Template is already used in current study");
							}
							else
							{
								result = true;

								if (from == "StudyApproveNext")
								{
									string nextStudyID = response["result"][0]["nextStudyID"].ToString();
									TranscriptionObj.next_study_id = nextStudyID;
									logger.LogDebug("Save Approve and Next - Next StudyID:({next_study_id})", nextStudyID);
								}
							}
                               
                    }                        
										
                }

                // Reached by either path; a success reloads TranscriptionObj from its current
                // identifiers and then clears bTxChanged, so the text counts as saved.
                if (result)
                {
                    lblStatus.Text = "Record Updated Successfully";
                    await UpdateTransObjAsync(TranscriptionObj.patient_id, TranscriptionObj.study_id, TranscriptionObj.order_id, TranscriptionObj.url, TranscriptionObj.host_name, TranscriptionObj.screen_name, TranscriptionObj.transcription_type);
                    TranscriptionObj.bTxChanged = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the conversion, the API calls or the reload are logged and not
                // rethrown; result keeps the value it held when the exception occurred.
                logger.LogError(ex, "Unable to PostTransAsync");
            }
            
            return result;
        }
    }
}
