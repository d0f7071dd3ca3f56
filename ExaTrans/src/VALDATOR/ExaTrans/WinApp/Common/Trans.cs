/*
 * Data shapes for transcription work. Trans is one flat record of patient, study, report, session
 * and user values. Response groups a study's Trans list with study-level fields, and TransRoot
 * wraps it next to an err value. TransMerge pairs a study id with a Trans list and merge data, and
 * KeyShortcutControls holds one KeyShortcut per action for a modality. No type validates or
 * converts anything, and the same id is typed differently across them: study_id is long in Trans,
 * string in Response and int in TransMerge.
 */
using System.Collections.Generic;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Most ids are long, but referring_phy_id, specialist_id, facility_id and the two
    /// provider_radiology ids are int, and monitor_id and next_study_id are strings, so copying
    /// between them may need casts or parsing.
    /// </summary>
    public class Trans
    {
        public long patient_id { get; set; }

        public long study_id { get; set; }

        public long order_id { get; set; }


        public long transcription_id { get; set; }


        public string host_name { get; set; }


        /// <summary>
        /// The port number is text and needs parsing before it can be used as a number.
        /// </summary>
        public string port_no { get; set; }


        public string content { get; set; }


        public string url { get; set; }


        public string text_type { get; set; }


        public long created_by { get; set; }


        public string patient_name { get; set; }


        public int addendum_no { get; set; }


        public string transcription_type { get; set; }


        public string session_id { get; set; }


        public string base_session_id { get; set; }


        public string screen_name { get; set; }


        public long report_format_id { get; set; }


        public string header_type { get; set; }


        public long company_id { get; set; }


        public string company_code { get; set; }


        public long user_id { get; set; }


        public string user_type { get; set; }


        public long report_template_id { get; set; }


        public string template_name { get; set; }


        public bool is_global { get; set; }


        public bool is_active { get; set; }


        public string client_ip { get; set; }
        public string srchstr { get; set; }
        public string study_status { get; set; }
        public bool has_submitForReview { get; set; }
        public string footer_type { get; set; }
        public bool has_approve { get; set; }
        public bool is_provider_radiology { get; set; }
        public int provider_radiology_contact_id { get; set; }
        public int provider_radiology_id { get; set; }
        public bool has_addendum { get; set; }
        public bool has_addendum_approve { get; set; }
        public bool has_addendum_review { get; set; }
        public string transcription_data { get; set; }
        public int referring_phy_id { get; set; }
        public int specialist_id { get; set; }
        public int facility_id { get; set; }
        public string monitor_id { get; set; }

        public string rawUrl { get; set; }
        public bool bTxChanged { get; set; }

        public string csrfToken { get; set; }
        public string csrfCookie { get; set; }
        public string exatrans_launched_from { get; set; }
        public string browserLocale { get; set; }
        public string localeDateFormat { get; set; }
        public string next_study_id { get; set; }
        public bool isViewerOpen { get; set; }
    }
    public class KeyShortcutControls
    {
        /// <summary>
        /// Leaves modality and all five shortcuts null until they are assigned.
        /// </summary>
        public KeyShortcutControls() {; }
        /// <summary>
        /// Stores the given references as they are, with no null checks. A KeyShortcut passed to
        /// two instances is shared, so a change to it shows in both.
        /// </summary>
        public KeyShortcutControls(string modality, KeyShortcut approve, KeyShortcut approvenext, KeyShortcut skip,KeyShortcut save,KeyShortcut preapprove)
        {
            this.modality = modality;
            this.approve = approve;
            this.approvenext = approvenext;
            this.skip = skip;
            this.save = save;
            this.preapprove = preapprove;
        }
        public string modality { get; set; }
        public KeyShortcut approve { get; set; }
        public KeyShortcut approvenext { get; set; }
        public KeyShortcut skip { get; set; }
        public KeyShortcut save { get; set; }
        public KeyShortcut preapprove { get; set; }
    }

    public class KeyShortcut
    {
        public KeyShortcut() { }
        public KeyShortcut(string key, string shortcut)
        {
            this.key = key;
            this.shortcut = shortcut;
        }
        public string key { get; set; }
        public string shortcut { get; set; }
    }
    /// <summary>
    /// Declares no members, so an instance carries no values; TransMerge.merge_fields is typed
    /// object instead.
    /// </summary>
    public class MergeFields
    {

    }

    public class Response
    {
        public string accession_no { get; set; }
        public string study_id { get; set; }
        public double report_count { get; set; }
        public List<Trans> transcription { get; set; }
        public MergeFields merge_fields { get; set; }
        public string critical_finding_id { get; set; }
        public string[] flag_id { get; set; }
        public string facility_id { get; set; }
        public string modality { get; set; }
    }
    public class TransRoot
    {
        public object err { get; set; }
        public Response response { get; set; }
        
    }

    public class TransMerge
    {
        public int study_id { get; set; }
        public List<Trans> trans { get; set; }
        public object  merge_fields { get; set; }
    }

    /// <summary>
    /// Members start at 1, so an unset TextType field holds 0, which matches no named member.
    /// </summary>
    public enum TextType
    {
        RT = 1,
        HT = 2,
        TX = 3
    }

  

    /// <summary>
    /// Also starts at 1, so default(TranscriptionType) is 0 and names no member.
    /// </summary>
    public enum TranscriptionType
    {
        P = 1,
        F = 2,
        A = 3
    }

    public class TransTemplates
    {
        public int id { get; set; }
        public string template_name { get; set; }
    }
}
