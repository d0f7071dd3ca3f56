// Stands in for the Exa server: the in-memory data of the stand-in, seeded from seed.json, and the rules that change it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ExaServer
{
    public class Company
    {
        public long id { get; set; }
        public string company_code { get; set; }
        public string company_name { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string locale_date_format { get; set; }
    }

    public class User
    {
        public long id { get; set; }
        public string username { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string user_type { get; set; }
        public int provider_id { get; set; }
        public int provider_contact_id { get; set; }
        public string fd_uid { get; set; }
        public string fd_password { get; set; }
        public JsonObject settings { get; set; }
        public List<JsonObject> viewer_tools { get; set; } = new();
        public string macro_commands_xml { get; set; }

        public string FullName => $"{first_name} {last_name}, MD";
    }

    public class Facility
    {
        public long id { get; set; }
        public string facility_name { get; set; }
        public JsonObject report_settings { get; set; }
    }

    public class Session
    {
        public string session_id { get; set; }
        public string base_session_id { get; set; }
        public string csrf_token { get; set; }
        public string csrf_cookie { get; set; }
        public long user_id { get; set; }
        public long company_id { get; set; }
    }

    public class Patient
    {
        public long id { get; set; }
        public string first_name { get; set; }
        public string middle_name { get; set; }
        public string last_name { get; set; }
        public string birth_date { get; set; }
        public string gender { get; set; }
        public string mrn { get; set; }
        public string insurance_name { get; set; }
        public string policy_no { get; set; }

        public string FullName => $"{last_name}, {first_name}" + (string.IsNullOrEmpty(middle_name) ? "" : " " + middle_name);
    }

    public class Order
    {
        public long id { get; set; }
        public long patient_id { get; set; }
        public string order_no { get; set; }
        public string reason_for_study { get; set; }
        public string requesting_date { get; set; }
    }

    public class StudyLock
    {
        public long user_id { get; set; }
        public string user_name { get; set; }
        public string transcription_user { get; set; }
        public string lock_type { get; set; }
        public DateTime locked_dt { get; set; }
    }

    public class Study
    {
        public long id { get; set; }
        public long order_id { get; set; }
        public long patient_id { get; set; }
        public string accession_no { get; set; }
        public string modality { get; set; }
        public string body_part { get; set; }
        public string study_description { get; set; }
        public string study_date { get; set; }
        public string received_date { get; set; }
        public string study_status { get; set; }
        public string status_description { get; set; }
        public long facility_id { get; set; }
        public int referring_physician_id { get; set; }
        public string referring_physician { get; set; }
        public int specialist_id { get; set; }
        public int stat_level { get; set; }
        public double report_count { get; set; }
        public List<int> flag_ids { get; set; } = new();
        public int? critical_finding_id { get; set; }
        public string dictation_date { get; set; }
        public string transcribed_date { get; set; }
        public string pre_approved_date { get; set; }
        public string approved_date { get; set; }
        public int approving_provider_id { get; set; }
        public StudyLock locked { get; set; }
    }

    public class Transcription
    {
        public int id { get; set; }
        public long study_id { get; set; }
        public string text_type { get; set; }
        public string transcription_type { get; set; }
        public int addendum_no { get; set; }
        public long created_by { get; set; }
        public int provider_id { get; set; }
        public string created_date { get; set; }
        public string transcription_data { get; set; }
        public string transcription_text { get; set; }
    }

    public class Template
    {
        public int id { get; set; }
        public long company_id { get; set; }
        public long user_id { get; set; }
        public string template_name { get; set; }
        public string template_macro_keyword { get; set; }
        public string modalities { get; set; }
        public bool is_global { get; set; }
        public bool is_active { get; set; }
        public string last_updated_dt { get; set; }
        public string template_text { get; set; }
    }

    public class Flag
    {
        public int id { get; set; }
        public string description { get; set; }
        public bool is_active { get; set; }
    }

    public class Finding
    {
        public int id { get; set; }
        public string description { get; set; }
        public string deactivated_dt { get; set; }
    }

    public class Modality
    {
        public int id { get; set; }
        public string modality_code { get; set; }
    }

    public class MergeField
    {
        public string db_table { get; set; }
        public string display_name { get; set; }
    }

    public class Document
    {
        public int id { get; set; }
        public long study_id { get; set; }
        public string document_type { get; set; }
        public string file_name { get; set; }
        public string created_dt { get; set; }
    }

    /// <summary>
    /// Everything the stand-in knows. Callers take the instance lock around every read or change,
    /// so one request sees and leaves a consistent state.
    /// </summary>
    public class Store
    {
        public string exatrans_version { get; set; }
        public Company company { get; set; }
        public User user { get; set; }
        public Facility facility { get; set; }
        public Session session { get; set; }
        public List<Patient> patients { get; set; } = new();
        public List<Order> orders { get; set; } = new();
        public List<Study> studies { get; set; } = new();
        public List<Transcription> transcriptions { get; set; } = new();
        public List<Template> templates { get; set; } = new();
        public List<Flag> flags { get; set; } = new();
        public List<Finding> findings { get; set; } = new();
        public List<Modality> modalities { get; set; } = new();
        public List<MergeField> merge_fields { get; set; } = new();
        public List<Document> documents { get; set; } = new();

        /// <summary>Voice settings per user id, as the editor last saved them (the seed user's to begin with).</summary>
        public readonly Dictionary<long, JsonObject> SettingsByUser = new();

        public const string DateFormat = "MM/dd/yyyy";

        public static Store Load(string path)
        {
            var options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options);
            if (store.user.settings != null)
                store.SettingsByUser[store.user.id] = store.user.settings;
            return store;
        }

        public Study Study(long id) => studies.FirstOrDefault(s => s.id == id);
        public Patient Patient(long id) => patients.FirstOrDefault(p => p.id == id);
        public Order Order(long id) => orders.FirstOrDefault(o => o.id == id);
        public User User(long id) => user.id == id ? user : null;
        public Template Template(long id) => templates.FirstOrDefault(t => t.id == id);

        /// <summary>Addenda newest first, then the main report: the order the editor reads them in.</summary>
        public List<Transcription> TranscriptionsOf(long studyId) =>
            transcriptions.Where(t => t.study_id == studyId)
                .OrderByDescending(t => t.transcription_type == "A" ? t.addendum_no : -1)
                .ThenByDescending(t => t.id)
                .ToList();

        public Transcription MainReport(long studyId) =>
            transcriptions.Where(t => t.study_id == studyId && t.transcription_type != "A").OrderByDescending(t => t.id).FirstOrDefault();

        public Transcription LatestAddendum(long studyId) =>
            transcriptions.Where(t => t.study_id == studyId && t.transcription_type == "A").OrderByDescending(t => t.addendum_no).FirstOrDefault();

        public Transcription NewTranscription(long studyId, string type, int addendumNo)
        {
            var t = new Transcription
            {
                id = transcriptions.Count == 0 ? 9001 : transcriptions.Max(x => x.id) + 1,
                study_id = studyId,
                transcription_type = type,
                addendum_no = addendumNo,
                created_date = DateTime.Now.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture)
            };
            transcriptions.Add(t);
            return t;
        }

        /// <summary>A new addendum takes the number asked for when it is free, otherwise the next one.</summary>
        public Transcription NewAddendum(long studyId, int wanted)
        {
            var taken = transcriptions.Where(t => t.study_id == studyId && t.transcription_type == "A").Select(t => t.addendum_no).ToList();
            int no = wanted > 0 && !taken.Contains(wanted) ? wanted : (taken.Count == 0 ? 1 : taken.Max() + 1);
            return NewTranscription(studyId, "A", no);
        }

        /// <summary>Sets a study status and stamps the date the merge values show for it.</summary>
        public void SetStatus(Study study, string status, string description, int approvingProvider)
        {
            study.study_status = status;
            study.status_description = description ?? status;
            string today = DateTime.Now.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
            switch (status)
            {
                case "DRFT":
                    if (string.IsNullOrEmpty(study.dictation_date)) study.dictation_date = today;
                    break;
                case "TRAN":
                    study.transcribed_date = today;
                    break;
                case "PRAP":
                    study.pre_approved_date = today;
                    break;
                case "APP":
                    study.approved_date = today;
                    if (approvingProvider > 0) study.approving_provider_id = approvingProvider;
                    break;
            }
        }

        /// <summary>
        /// The study "approve and next" moves on to: the next study of the same company after this
        /// one (wrapping round) that is neither approved nor locked by another user; 0 when none.
        /// </summary>
        public long NextStudy(Study current, long userId)
        {
            var ordered = studies.OrderBy(s => s.id).ToList();
            int start = ordered.IndexOf(current);
            for (int i = 1; i < ordered.Count; i++)
            {
                var s = ordered[(start + i) % ordered.Count];
                if (s.study_status != "APP" && (s.locked == null || s.locked.user_id == userId))
                    return s.id;
            }
            return 0;
        }

        public int? ModalityId(string code) => modalities.FirstOrDefault(m => string.Equals(m.modality_code, code, StringComparison.OrdinalIgnoreCase))?.id;

        public static IEnumerable<string> ModalityIds(Template t) =>
            (t.modalities ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        /// <summary>
        /// Merge values of one study by table, keyed by the merge field display names without
        /// spaces (the column names the editor builds from select_mergefield).
        /// </summary>
        public Dictionary<string, Dictionary<string, object>> MergeValues(Study s)
        {
            var p = Patient(s.patient_id);
            var o = Order(s.order_id);
            var approver = s.approving_provider_id > 0 || s.study_status == "APP" ? user.FullName : "";
            var values = new Dictionary<string, Dictionary<string, object>>
            {
                ["patient"] = new()
                {
                    ["PatientName"] = p?.FullName, ["DOB"] = p?.birth_date, ["MRN"] = p?.mrn, ["Gender"] = p?.gender
                },
                ["examdetails"] = new()
                {
                    ["StudyDescription"] = s.study_description, ["StudyDate"] = s.study_date, ["Modality"] = s.modality,
                    ["AccessionNo"] = s.accession_no, ["BodyPart"] = s.body_part, ["ReasonForStudy"] = o?.reason_for_study,
                    ["DictationDate"] = s.dictation_date, ["TranscribedDate"] = s.transcribed_date,
                    ["PreApprovedDate"] = s.pre_approved_date, ["ApprovedDate"] = s.approved_date,
                    ["StudyReceivedDate"] = s.received_date, ["RequestingDate"] = o?.requesting_date
                },
                ["provider"] = new()
                {
                    ["ReadingPhysician"] = string.IsNullOrEmpty(approver) ? user.FullName : approver,
                    ["ReferringPhysician"] = s.referring_physician
                },
                ["general"] = new()
                {
                    ["ReportStatus"] = s.status_description, ["UserName"] = user.username
                },
                ["practice"] = new()
                {
                    ["PracticeName"] = company.company_name, ["PracticeAddress"] = company.address, ["PracticePhone"] = company.phone,
                    ["FacilityName"] = facility.id == s.facility_id ? facility.facility_name : "",
                    ["localeDateFormat"] = company.locale_date_format
                },
                ["insurance"] = new()
                {
                    ["InsuranceName"] = p?.insurance_name, ["PolicyNumber"] = p?.policy_no
                }
            };
            return values;
        }
    }
}
