/*
 * Talks to a reporting server's HTTP endpoints on behalf of a desktop transcription client. It
 * covers template, flag, finding and modality lookups, loading and saving report text, merge-field
 * data, study locks, macro files and viewer shortcuts. Each server call builds a new RestClient
 * for the given host and usually takes its resource path from an appSettings key. It then adds one
 * of the stored or passed-in session ids and parses the JSON body into one of three private
 * envelope shapes, falling back from one shape to another where an endpoint answers in more than
 * one form. GetMergeFields builds the column layout that GetTranscriptionMergeValues fills, and
 * the two template queries refresh the shared macroList as a side effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using RestSharp;
using System.Web.Script.Serialization;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Extensions.Logging;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// Wraps the reporting server's REST calls. Every request carries the CSRF header and cookie
    /// from the public fields, so those must be set before any call. Most methods log failures and
    /// return an empty or default value instead of throwing.
    /// </summary>
    public class ApiCalls
    {
        /// <summary>
        /// The logger is fetched once when the instance is created. Every method writes through it,
        /// and the trace-level entries include whole response bodies, so trace logging also records
        /// report text and patient data.
        /// </summary>
        readonly ILogger logger = Program.Logger;

        /// <summary>
        /// Some endpoints take this id as "session_id", while others use sessionId under
        /// "sessionID". The two ids are not interchangeable.
        /// </summary>
        public string basesessionId = string.Empty; //Base Cookie ID
        /// <summary>
        /// Most calls send this id as "sessionID". The lock call also sends it as "exatsessionID",
        /// "session" and "session_id". It starts empty, so a call made before it is assigned sends
        /// an empty id.
        /// </summary>
        public string sessionId = string.Empty; //Exatrans Session ID
        /// <summary>
        /// Sent as the CSRF-TOKEN header on every request. A rejected token comes back as the
        /// EBADCSRFTOKEN code, which only LockUnLockStudy checks for.
        /// </summary>
        public string csrfToken = string.Empty; //CSRF Token
        /// <summary>
        /// Sent as the _csrf cookie beside the header token. Both go out on each request, including
        /// the DELETE fallback in DeleteReportTemplate.
        /// </summary>
        public string csrfCookie = string.Empty; //CSRF cookie
        /// <summary>
        /// Holds only templates that have a macro keyword, with the keyword trimmed and no
        /// modalities. Both template queries reset it before their request, so after a failed query
        /// it is empty or only partly filled, not left at the previous result.
        /// </summary>
        public List<TemplateListItem> macroList = new List<TemplateListItem>();

        /// <summary>
        /// The session id is passed in here rather than read from the sessionId field, so the
        /// caller decides which id the version lookup uses.
        /// </summary>
        public string GetExaTransServerVersion(string host_name, string session_id)
        {
            try
            {
                // The path of every request comes from an appSettings key like this one. Renaming
                // a key in the config file without changing the string here sends the request
                // without its resource.
                string source = ConfigurationManager.AppSettings["aboutVer"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // The passed-in session id travels as "sessionID", the same name the field-based
                // calls use.
                request.AddParameter("sessionID", session_id);
                
                // RestSharp's Execute reports transport and HTTP errors through the response
                // object instead of throwing. A failed call therefore only shows up when its
                // content fails to parse or parses to something empty.
                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // A body that is not a rows envelope, such as an HTML page or a Result that is a
                // single object, makes this throw. The catch then logs it and the method returns
                // null.
                var version = serializer.Deserialize<ExaRowsResult>(response.Content);

                logger.LogTrace("GetExaTransServerVersion Response: {Content}", response.Content);

                // The version is read from the first row only. Null is returned when there are no
                // rows or the call fails.
                if (version?.Result?.Length > 0)
                {
                    return ResultHelpers.TryGet<string>(version.Result[0], "ExaTransSetup");
                }
            }
            catch (Exception ex)
            {
                // Logged as an error, but callers only see the null return and cannot tell a
                // missing version from a failed call.
                logger.LogError(ex, "ExaTrans version from server is not available");
            }
            
            return null;
        }

        /// <summary>
        /// Returns the template list for the company with a leading placeholder. load_all decides
        /// whether global templates are in it. As a side effect the method rebuilds macroList from
        /// every template that has a keyword.
        /// </summary>
        public List<TemplateListItem> GetAllReportTemplates(string host_name, long company_id, long user_id, bool load_all = false)
        {
            // The returned list is separate from macroList, so callers can bind it without
            // affecting the macro lookups.
            var list = new List<TemplateListItem>();
            // macroList is replaced on every call, so it reflects the last template query only,
            // whether all templates or by modality.
            macroList = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getAllReport_templates"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                // Page 1 with a page size of -1 is sent along with name sorting. The loop below
                // keeps whatever order the rows arrive in, so the list follows the server's sort.
                request.AddParameter("pageNo", 1);
                request.AddParameter("pageSize", -1);
                request.AddParameter("sortField", "template_name");
                request.AddParameter("sortOrder", "ASC");
                request.AddParameter("fromAutoComplete", true);
                request.AddParameter("user_id", user_id);
                // This endpoint takes the stored Exatrans session id as sessionID, while some
                // other lookups send basesessionId as session_id instead.
                request.AddParameter("sessionID", sessionId);
                
                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var templates = serializer.Deserialize<ExaRowsResult>(response.Content);

                // The placeholder entry with id "-1" is always first. It is present even when the
                // request fails, so the list is never empty.
                list.Add(new TemplateListItem("-1", "Select", "", null, null));

                if (templates.Result != null)
                {
                    // Rows are read by index in server order. The placeholder stays at index 0 and
                    // templates follow from index 1.
                    for (int i = 0; i < templates.Result.Length; i++)
                    {
                        var id = ResultHelpers.TryGet<string>(templates.Result[i], "id");
                        var template_name = ResultHelpers.TryGet<string>(templates.Result[i], "template_name");
                        var template_macro_keyword = ResultHelpers.TryGet<string>(templates.Result[i], "template_macro_keyword");
                        var modalities = ResultHelpers.TryGet<string>(templates.Result[i], "modalities");
                        var last_updated_dt = ResultHelpers.TryGet<string>(templates.Result[i], "last_updated_dt");
                        var is_global = ResultHelpers.TryGet<bool>(templates.Result[i], "is_global");

                        // A row whose id is empty is left out of both lists, even if it has a name
                        // or a macro keyword.
                        if (!string.IsNullOrEmpty(id))
                        {
                            // Modality codes are split on commas without trimming, so "CT, MR"
                            // yields " MR".
                            var items = !string.IsNullOrEmpty(modalities) ? new ArrayList(modalities.Split(',')) : null;

                            // Without load_all, global templates are left out of the returned
                            // list, but their macro keywords are still registered below.
                            if (load_all || !is_global)
                            {
                                // Items in the returned list keep the keyword untrimmed and carry
                                // the split modality list. The macroList copy below gets a trimmed
                                // keyword and no modalities, so the two lists can hold different
                                // keyword text for the same template.
                                list.Add(new TemplateListItem(id, template_name, last_updated_dt, items, template_macro_keyword));
                            }

                            // Add all templates with macro commands to separate list of all commands
                            if (!string.IsNullOrEmpty(template_macro_keyword))
                            {
                                macroList.Add(new TemplateListItem(id, template_name, last_updated_dt, null, template_macro_keyword.Trim()));
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to use ");
            }
            return list;
        }

        /// <summary>
        /// Fetches the templates offered for one study, identified by study_id, with the same
        /// placeholder at the top. It also rebuilds macroList, so whichever template query ran last
        /// decides its contents.
        /// </summary>
        public List<TemplateListItem> GetTransTemplatesByModalityBP(string host_name, long company_id, long study_id, long user_id)
        {
            var list = new List<TemplateListItem>();
            // Cleared before the request, as in GetAllReportTemplates. A failure here leaves no
            // macros from an earlier query.
            macroList = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getTransTemplatesByModalityBP"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("user_id", user_id);
                // This endpoint identifies the session by basesessionId under "session_id", not by
                // sessionId.
                request.AddParameter("session_id", basesessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var templates = serializer.Deserialize<ExaRowsResult>(response.Content);

                // The placeholder is added only after the body parsed. A body that cannot be
                // parsed throws before this point, and the list comes back empty.
                list.Add(new TemplateListItem("-1", "Select", "", null, null));

                logger.LogTrace("GetTransTemplatesByModalityBP Response: {Content}", response.Content);

                // The null-conditional check lets a body that parses to null return just the
                // placeholder instead of throwing.
                if (templates?.Result != null)
                {
                    for (int i = 0; i < templates.Result.Length; i++)
                    {
                        var id = ResultHelpers.TryGet<string>(templates.Result[i], "id");
                        // The id is checked before the other fields are read, so rows without an
                        // id cost no further lookups.
                        if (!string.IsNullOrEmpty(id))
                        {
                            var template_name = ResultHelpers.TryGet<string>(templates.Result[i], "template_name");
                            var last_updated_dt = ResultHelpers.TryGet<string>(templates.Result[i], "last_updated_dt");
                            var template_macro_keyword = ResultHelpers.TryGet<string>(templates.Result[i], "template_macro_keyword");

                            // Items from this query carry neither modalities nor a macro keyword,
                            // unlike the items from GetAllReportTemplates. Code that reads those
                            // fields must handle both forms.
                            list.Add(new TemplateListItem(id, template_name, last_updated_dt, null, null));

                            // Add all templates with macro commands to separate list of all commands
                            if (!string.IsNullOrEmpty(template_macro_keyword))
                            {
                                macroList.Add(new TemplateListItem(id, template_name, last_updated_dt, null, template_macro_keyword.Trim()));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetTransTemplatesByModalityBP");
            }
            return list;
        }

        /// <summary>
        /// Builds the company's list of active study flags as id and description items behind a
        /// "Select" placeholder.
        /// </summary>
        public List<TemplateListItem> GetAllFlags(string host_name, long company_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                // The flag list key is getAllStudyFlags. The per-study lookup below uses a
                // different key and a different response shape.
                string source = ConfigurationManager.AppSettings["getAllStudyFlags"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("sessionID", sessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Read as a rows envelope. A body in another shape throws, and the method returns
                // the empty list created at the top.
                var flags = serializer.Deserialize<ExaRowsResult>(response.Content);

                // As in the template queries, the placeholder is added only after a successful
                // parse, at index 0.
                list.Add(new TemplateListItem("-1", "Select", "", null, null));

                if (flags.Result != null)
                {
                    for (int i = 0; i < flags.Result.Length; i++)
                    {
                        var id = ResultHelpers.TryGet<string>(flags.Result[i], "id");
                        // is_active decides whether a flag is listed. A row where it reads false
                        // is dropped even with a valid id.
                        var is_active = ResultHelpers.TryGet<bool>(flags.Result[i], "is_active");
                        var description = ResultHelpers.TryGet<string>(flags.Result[i], "description");

                        // Only active flags are offered.
                        if (!string.IsNullOrEmpty(id) & is_active)
                        {
                            // The description becomes the display text, and the third field is
                            // left empty because flags have no date.
                            list.Add(new TemplateListItem(id, description, "", null, null));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetAllFlags");
            }
            return list;
        }

        /// <summary>
        /// Lists the flags already set on one study. The endpoint answers with a bare JSON array,
        /// so the body is read straight into Flag objects rather than an envelope.
        /// </summary>
        public List<TemplateListItem> GetAllFlagsForStudy(string host_name, long study_id, string session_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getFlagsForStudy"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // The study id goes under "ids", with id_type telling the endpoint which kind of
                // id it is.
                request.AddParameter("ids", study_id);
                request.AddParameter("id_type", "study_id");
                request.AddParameter("sessionID", session_id);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Each array element is mapped onto a Flag by property name. A body that is an
                // envelope object instead of an array fails here and the list stays empty.
                var flags = serializer.Deserialize<List<Flag>>(response.Content);

                // The placeholder follows a successful parse, so a null parse result still returns
                // it alone.
                list.Add(new TemplateListItem("-1", "Select", "", null, null));

                if (flags != null)
                {
                    foreach (Flag flag in flags)
                    {
                        // Peer review flags are hidden from the study flag list. A flag with a
                        // null description throws here, and the catch returns the flags collected
                        // so far.
                        if (!flag.description.StartsWith("PEER REVIEW"))
                        {
                            // flag.id is turned into a string so these items use the same string
                            // id form as the company flag list, for example 17 becomes "17".
                            list.Add(new TemplateListItem(flag.id.ToString(), flag.description, "", null, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetAllFlagsForStudy");
            }
            return list;
        }

        /// <summary>
        /// Lists modality codes keyed by numeric id. Because there is no placeholder, an empty
        /// result means either no modalities or a failed call.
        /// </summary>
        public List<TemplateListItem> GetModalities(string host_name, long company_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["GetAllModalities"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("sessionID", sessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Read as a rows envelope. Result is then indexed directly in the loop below.
                var modalities = serializer.Deserialize<ExaRowsResult>(response.Content);

                // Unlike the other lists, this one has no "Select" entry. A response without
                // Result throws, and the method returns an empty list.
                for (int i = 0; i < modalities.Result.Length; i++)
                {
                    // Rows where the id comes back null are skipped, so the list only holds
                    // modalities that have an id.
                    var id = ResultHelpers.TryGet<int?>(modalities.Result[i], "id");
                    var value = ResultHelpers.TryGet<string>(modalities.Result[i], "modality_code");

                    if (id != null)
                    {
                        // The numeric id becomes the item id, for example 7 becomes "7", and the
                        // modality code is the display text.
                        list.Add(new TemplateListItem(id.Value.ToString(), value, "", null, null));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetModalities");
            }
            // On failure the list holds whatever rows were added before the exception, usually
            // none.
            return list;
        }

        /// <summary>
        /// Lists the company's findings that have no deactivation date, behind a "Select"
        /// placeholder.
        /// </summary>
        public List<TemplateListItem> GetAllFindings(string host_name, long company_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getAllFindings"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("sessionID", sessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var findings = serializer.Deserialize<ExaRowsResult>(response.Content);

                logger.LogTrace("GetAllFindings Response: {Content}", response.Content);

                // The placeholder is added after parsing and logging, so an unparseable body
                // returns an empty list with no placeholder.
                list.Add(new TemplateListItem("-1", "Select", "", null, null));

                if (findings.Result != null)
                {
                    for (int i = 0; i < findings.Result.Length; i++)
                    {
                        var id = ResultHelpers.TryGet<string>(findings.Result[i], "id");
                        // The deactivation date is read as text and only tested for emptiness, so
                        // any non-empty value in any date form hides the finding.
                        var deactivated_dt = ResultHelpers.TryGet<string>(findings.Result[i], "deactivated_dt");
                        var description = ResultHelpers.TryGet<string>(findings.Result[i], "description");
                        // Findings that have a deactivation date are left out.
                        if (!string.IsNullOrEmpty(id) && string.IsNullOrEmpty(deactivated_dt))
                        {
                            list.Add(new TemplateListItem(id, description, "", null, null));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetAllFindings");
            }
            return list;
        }
        /// <summary>
        /// Reads the findings attached to one study. The result is used as is, with no placeholder
        /// of its own except for rows that lack a finding id.
        /// </summary>
        public List<TemplateListItem> GetAllFindingsForStudy(string host_name, long study_id, string session_id, long company_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getFindingsForStudy"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("study_id", study_id);
                // company_id and id_type are sent next to study_id. The session id is the one
                // passed in, not the stored field.
                request.AddParameter("company_id", company_id);
                request.AddParameter("id_type", "study_id");
                request.AddParameter("sessionID", session_id);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Read as rows. A null Result leaves the list empty, which callers see the same as
                // a study with no rows.
                var findings = serializer.Deserialize<ExaRowsResult>(response.Content);
                if (findings.Result != null)
                {
                    for (int i = 0; i < findings.Result.Length; i++)
                    {
                        // These rows use critical_finding_id and critical_finding_description, not
                        // the id and description keys of the company-wide list.
                        var critical_finding_id = ResultHelpers.TryGet<string>(findings.Result[i], "critical_finding_id");
                        var critical_finding_description = ResultHelpers.TryGet<string>(findings.Result[i], "critical_finding_description");

                        // Each row without a finding id adds a "Select" placeholder, so the list
                        // can hold several placeholders or none.
                        if (!string.IsNullOrEmpty(critical_finding_id))
                        {
                            // Items from this list share ids with GetAllFindings items, so callers
                            // can match a study's finding against the company list by id.
                            list.Add(new TemplateListItem(critical_finding_id, critical_finding_description, "", null, null));
                        }
                        else
                        {
                            list.Add(new TemplateListItem("-1", "Select", "", null, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetAllFindingsForStudy");
            }
            return list;
        }

        /// <summary>
        /// Lists the addenda recorded for a study as selectable items, each labelled by its number
        /// and creation date.
        /// </summary>
        public List<TemplateListItem> GetAllHistoryTranscription(string host_name, long study_id)
        {
            var list = new List<TemplateListItem>();
            try
            {
                string source = ConfigurationManager.AppSettings["getAllAddendumReport"];
                
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // The study id and the base session id are the only parameters. The session goes
                // as "session_id".
                request.AddParameter("study_id", study_id);
                request.AddParameter("session_id", basesessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var result = serializer.Deserialize<ExaRowsResult>(response.Content);

                if (result.Result != null)
                {
                    // The placeholder is only added when the server returned rows. A failed call
                    // yields an empty list.
                    list.Add(new TemplateListItem("-1", "Select", "", null, null));
                    for (int i = 0; i < result.Result.Length; i++)
                    {
                        var addendum_id = ResultHelpers.TryGet<string>(result.Result[i], "id");
                        var addendum_no = ResultHelpers.TryGet<string>(result.Result[i], "addendum_no");
                        // created_date goes into the label exactly as the server sent it, with no
                        // date formatting or convertDateFormat pass.
                        var created_date = ResultHelpers.TryGet<string>(result.Result[i], "created_date");
                        if (!string.IsNullOrEmpty(addendum_id))
                        {
                            // The label joins the number directly to "Addendum", for example
                            // "Addendum2" followed by the created date.
                            var description = "Addendum" + addendum_no + " " + created_date;
                            // The item id is the addendum's own id, not its number, so selecting
                            // an item identifies one addendum record.
                            list.Add(new TemplateListItem(addendum_id , description, "", null, null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetAllHistoryTranscription");
            }
            return list;
        }

        /// <summary>
        /// Loads the text to show for a study and returns it as string fields. The precedence
        /// between addendum, saved report and template is applied below, and other response shapes
        /// fall back to a rows read. Only patient_id, the study id and transcription_type go to the
        /// server with the session.
        /// </summary>
        public Dictionary<string, string> GetTranscriptionData(long patient_id, long study_id, long order_id, string url,
            string host_name, string screen_name, string transcription_type)
        {
            var objDict = new Dictionary<string, string>();
            try
            {
                // Any other screen name returns an empty dictionary without calling the server.
                if (screen_name == "Transcription" || screen_name == "approved_report" || screen_name == "study_report")
                {
                    // The same transcription_select key serves both load methods.
                    string source = ConfigurationManager.AppSettings["transcription_select"];
                    var client = new RestClient(host_name);
                    var request = new RestRequest(Method.GET);

                    request.Resource = source;

                    request.AddHeader("CSRF-TOKEN", csrfToken);
                    request.AddCookie("_csrf", csrfCookie);

                    request.AddParameter("patient_id", patient_id);
                    // The study id is sent under the name "id".
                    request.AddParameter("id", study_id);
                    request.AddParameter("transcription_type", transcription_type);
                    request.AddParameter("sessionID", sessionId);

                    // The session check runs right after the response arrives and before any
                    // parsing, so an HTML login page never reaches the deserializer.
                    IRestResponse response = client.Execute(request);
                    // A login redirect or an HTML body means the session has expired. Callers get
                    // a one-key dictionary with "error" instead of transcription fields.
                    if (ValidateResponseOnSave(response))
                    {
                        return new Dictionary<string, string>
                        {
                            { "error", "INVALID_SESSION" }
                        };
                    }

                    // One serializer instance is shared by the main path and the fallback in the
                    // catch below.
                    var serializer = new JavaScriptSerializer();

                    try
                    {
                        // The single-object envelope holds Result as an object of named arrays,
                        // one array per possible text source.
                        var transcriptions = serializer.Deserialize<ExaSingleResult>(response.Content);

                        if (transcriptions?.Result != null)
                        {
                            // A missing key or an empty array gives no block.
                            Dictionary<string, object> addendum = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "addendum_studies")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> report = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "report_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> template = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "template_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> main = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "main_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;

                            // Precedence is addendum, then saved report, then template, then main
                            // data. Only the first non-empty block is used, so an existing
                            // addendum hides the base report text.
                            if (addendum?.Count > 0)
                            {
                                // id, addendum_no and provider_id are turned into strings so
                                // everything fits the string dictionary. A null numeric value
                                // becomes a null entry rather than a missing key, so callers
                                // should test values as well as keys.
                                objDict.Add("content", ResultHelpers.TryGet<string>(addendum, "transcription_data"));
                                objDict.Add("id", ResultHelpers.TryGet<int?>(addendum, "id")?.ToString());
                                objDict.Add("study_status", ResultHelpers.TryGet<string>(addendum, "study_status"));
                                objDict.Add("addendum_no", ResultHelpers.TryGet<int?>(addendum, "addendum_no")?.ToString());
                                objDict.Add("provider_id", ResultHelpers.TryGet<int?>(addendum, "provider_id")?.ToString());
                            }
                            else if (report?.Count > 0)
                            {
                                // The saved report fills the same five keys as the addendum block,
                                // so callers read both the same way.
                                objDict.Add("content", ResultHelpers.TryGet<string>(report, "transcription_data"));
                                objDict.Add("id", ResultHelpers.TryGet<int?>(report, "id")?.ToString());
                                objDict.Add("study_status", ResultHelpers.TryGet<string>(report, "study_status"));
                                objDict.Add("addendum_no", ResultHelpers.TryGet<int?>(report, "addendum_no")?.ToString());
                                objDict.Add("provider_id", ResultHelpers.TryGet<int?>(report, "provider_id")?.ToString());
                            }
                            else if (template?.Count > 0)
                            {
                                // Template blocks take their text from template_text, not
                                // transcription_data, and add no id, status, addendum or provider
                                // keys.
                                objDict.Add("content", ResultHelpers.TryGet<string>(template, "template_text"));
                                objDict.Add("template_name", ResultHelpers.TryGet<string>(template, "template_name"));
                                // "RT" is set only when the content comes from a template, not
                                // from a saved transcription. Callers can tell the two apart by
                                // this key and by "id" being absent.
                                objDict.Add("text_type", "RT");
                            }
                            else if (main?.Count > 0)
                            {
                                // main_data is read like template_data and also marked "RT".
                                // Callers cannot tell from the keys which of the two blocks
                                // supplied the text.
                                objDict.Add("content", ResultHelpers.TryGet<string>(main, "template_text"));
                                objDict.Add("template_name", ResultHelpers.TryGet<string>(main, "template_name"));
                                objDict.Add("text_type", "RT");
                            }

                            // Returning here skips the rows fallback. When all four blocks are
                            // empty, the caller gets an empty dictionary even though the server
                            // answered.
                            return objDict;
                        }

                        // Reached when the single-object shape has a null Result. The same body is
                        // then read as a rows array, and only its first row is used.
                        var rowTranscription = serializer.Deserialize<ExaRowsResult>(response.Content).Result?.FirstOrDefault(); // Doing it this way instead of ElementAt(0) avoids IndexOutOfRange or ArgumentOutOfRange exception

                        // In the rows shape, only a first row that has transcription_data counts,
                        // and no provider_id is filled in.
                        if (rowTranscription?.ContainsKey("transcription_data") == true)
                        {
                            objDict.Add("content", ResultHelpers.TryGet<string>(rowTranscription, "transcription_data"));
                            objDict.Add("id", ResultHelpers.TryGet<int?>(rowTranscription, "id")?.ToString());
                            objDict.Add("study_status", ResultHelpers.TryGet<string>(rowTranscription, "study_status"));
                            objDict.Add("addendum_no", ResultHelpers.TryGet<int?>(rowTranscription, "addendum_no")?.ToString());
                        }
                    }
                    catch (Exception)
                    {
                        // Reached when the body did not fit the single-object shape, for example
                        // when Result is an array. If the first row has no transcription_data, the
                        // original exception is rethrown to the outer catch. The caller then gets
                        // whatever keys were already added, which is usually none.
                        var transcriptions = serializer.Deserialize<ExaRowsResult>(response.Content);
                        var transcription = transcriptions.Result?.FirstOrDefault(); // Doing it this way instead of ElementAt(0) avoids IndexOutOfRange or ArgumentOutOfRange exception

                        if (transcription?.ContainsKey("transcription_data") == true)
                        {
                            objDict.Add("content", ResultHelpers.TryGet<string>(transcription, "transcription_data"));
                            objDict.Add("id", ResultHelpers.TryGet<int?>(transcription, "id")?.ToString());
                            objDict.Add("study_status", ResultHelpers.TryGet<string>(transcription, "study_status"));
                            objDict.Add("addendum_no", ResultHelpers.TryGet<int?>(transcription, "addendum_no")?.ToString());
                        }
                        else
                        {
                            // A bare throw keeps the original deserialization exception and its
                            // stack for the outer catch to log.
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetTranscriptionData");
            }
            // On success, on a screen name that is not accepted, and after a logged failure, the
            // same dictionary instance is returned. Only its contents differ.
            return objDict;
        }

        /// <summary>
        /// Performs the same lookup and block precedence as GetTranscriptionData, awaiting
        /// ExecuteTaskAsync instead of blocking. It has no INVALID_SESSION check, so an HTML login
        /// page fails parsing in both the main path and the catch, and the caller gets an empty
        /// dictionary instead of an "error" key.
        /// </summary>
        public async Task<Dictionary<string, string>> GetTranscriptionDataAsync(long patient_id, long study_id, long order_id, string url,
            string host_name, string screen_name, string transcription_type)
        {
            var result = new Dictionary<string, string>();
            try
            {
                if (screen_name == "Transcription" || screen_name == "approved_report" || screen_name == "study_report")
                {
                    string source = ConfigurationManager.AppSettings["transcription_select"];
                    var client = new RestClient(host_name);
                    var request = new RestRequest(Method.GET);

                    request.Resource = source;

                    request.AddHeader("CSRF-TOKEN", csrfToken);
                    request.AddCookie("_csrf", csrfCookie);

                    request.AddParameter("patient_id", patient_id);
                    request.AddParameter("id", study_id);
                    request.AddParameter("transcription_type", transcription_type);
                    request.AddParameter("sessionID", sessionId);

                    // The await releases the calling thread while the request runs. If the caller
                    // has a synchronization context, such as a UI thread, the code after it
                    // resumes there.
                    IRestResponse response = await client.ExecuteTaskAsync(request);

                    var serializer = new JavaScriptSerializer();

                    try
                    {
                        // The object envelope is tried first, as in the synchronous version. A
                        // Result that is an array makes this throw into the catch below.
                        var transcriptions = serializer.Deserialize<ExaSingleResult>(response.Content);

                        if (transcriptions?.Result != null)
                        {
                            Dictionary<string, object> addendum = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "addendum_studies")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> report = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "report_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> template = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "template_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;
                            Dictionary<string, object> main = ResultHelpers.TryGet<ArrayList>(transcriptions.Result, "main_data")?.Cast<object>().FirstOrDefault() as Dictionary<string, object>;

                            if (addendum?.Count > 0)
                            {
                                result.Add("content", ResultHelpers.TryGet<string>(addendum, "transcription_data"));
                                result.Add("id", ResultHelpers.TryGet<int?>(addendum, "id")?.ToString());
                                result.Add("study_status", ResultHelpers.TryGet<string>(addendum, "study_status"));
                                result.Add("addendum_no", ResultHelpers.TryGet<int?>(addendum, "addendum_no")?.ToString());
                                result.Add("provider_id", ResultHelpers.TryGet<int?>(addendum, "provider_id")?.ToString());
                            }
                            else if (report?.Count > 0)
                            {
                                result.Add("content", ResultHelpers.TryGet<string>(report, "transcription_data"));
                                result.Add("id", ResultHelpers.TryGet<int?>(report, "id")?.ToString());
                                result.Add("study_status", ResultHelpers.TryGet<string>(report, "study_status"));
                                result.Add("addendum_no", ResultHelpers.TryGet<int?>(report, "addendum_no")?.ToString());
                                result.Add("provider_id", ResultHelpers.TryGet<int?>(report, "provider_id")?.ToString());
                            }
                            else if (template?.Count > 0)
                            {
                                result.Add("content", ResultHelpers.TryGet<string>(template, "template_text"));
                                result.Add("template_name", ResultHelpers.TryGet<string>(template, "template_name"));
                                result.Add("text_type", "RT");
                            }
                            else if (main?.Count > 0)
                            {
                                result.Add("content", ResultHelpers.TryGet<string>(main, "template_text"));
                                result.Add("template_name", ResultHelpers.TryGet<string>(main, "template_name"));
                                result.Add("text_type", "RT");
                            }

                            // As in the synchronous method, this returns without trying the rows
                            // shape, even when no block had content.
                            return result;
                        }

                        // Reached when the object shape parsed but Result was null. The same body
                        // is read again as rows.
                        var transcription = serializer.Deserialize<ExaRowsResult>(response.Content).Result?.FirstOrDefault(); // Doing it this way instead of ElementAt(0) avoids IndexOutOfRange or ArgumentOutOfRange exception

                        if (transcription?.ContainsKey("transcription_data") == true)
                        {
                            result.Add("content", ResultHelpers.TryGet<string>(transcription, "transcription_data"));
                            result.Add("id", ResultHelpers.TryGet<int?>(transcription, "id")?.ToString());
                            result.Add("study_status", ResultHelpers.TryGet<string>(transcription, "study_status"));
                            result.Add("addendum_no", ResultHelpers.TryGet<int?>(transcription, "addendum_no")?.ToString());
                        }
                    }
                    catch (Exception)
                    {
                        // This reparse runs inside the catch. If it throws as well, that new
                        // exception goes to the outer catch and result stays empty.
                        var transcription = serializer.Deserialize<ExaRowsResult>(response.Content).Result?.FirstOrDefault(); // Doing it this way instead of ElementAt(0) avoids IndexOutOfRange or ArgumentOutOfRange exception

                        if (transcription?.ContainsKey("transcription_data") == true)
                        {
                            result.Add("content", ResultHelpers.TryGet<string>(transcription, "transcription_data"));
                            result.Add("id", ResultHelpers.TryGet<int?>(transcription, "id")?.ToString());
                            result.Add("study_status", ResultHelpers.TryGet<string>(transcription, "study_status"));
                            result.Add("addendum_no", ResultHelpers.TryGet<int?>(transcription, "addendum_no")?.ToString());
                        }
                        else
                        {
                            // Rethrown when the rows fallback found no transcription_data, so the
                            // outer catch logs the original exception.
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetTranscriptionDataAsync");
            }


            // An empty dictionary comes back for a screen name that is not accepted, for an empty
            // response and after any logged failure, and callers cannot tell these apart.
            return result;
        }

        /// <summary>
        /// Creates a transcription with a POST. save_type is mapped to status, addendum and
        /// approval parameters. The method returns the server's JSON as a dictionary, a one-key
        /// INVALID_SESSION dictionary, null for an HTML or empty body, or an empty dictionary after
        /// an exception.
        /// </summary>
        public Dictionary<string, object> SaveTranscriptionData(long patient_id, long study_id, long order_id, string url,
            string host_name, string content, string text_type, long created_by, string patient_name, int addendum_no,
            string transcription_type, string session_id, long company_id, string client_ip, long user_id, string study_status,
            string save_type, string exatrans_launched_from, int provider_contact_id, int provider_id, int referring_phy_id,
            int specialist_id, int facility_id, string txPlainText, double reportCount)
        {
            var result = new Dictionary<string, object>();
            try
            {
                // transcription_save is the create endpoint. UpdateTranscription uses
                // transcription_update with PUT and an id.
                string source = ConfigurationManager.AppSettings["transcription_save"];
                var client = new RestClient(host_name);
                // POST is used for a first save, and the update methods use PUT. Callers pick the
                // method by whether a transcription id already exists.
                var request = new RestRequest(Method.POST);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // patient_id, study_id and order_id are all sent, together identifying the
                // report's patient, study and order.
                request.AddParameter("patient_id", patient_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("order_id", order_id);
                // The synchronous save always sends "RT" regardless of text_type, while the async
                // save sends the caller's text_type.
                request.AddParameter("text_type", "RT");
                request.AddParameter("created_by", created_by);
                request.AddParameter("transcription_data", content);
                request.AddParameter("company_id", company_id);
                request.AddParameter("client_ip", client_ip);
                request.AddParameter("user_id", user_id);
                request.AddParameter("referring_phy_id", referring_phy_id);
                request.AddParameter("specialist_id", specialist_id);
                request.AddParameter("facility_id", facility_id);
                // The plain-text copy and the report count go with the formatted content. Both are
                // forwarded as given.
                request.AddParameter("transcription_text", txPlainText);
                request.AddParameter("report_count", reportCount);
                // The session id here is the caller's argument, not the sessionId field.
                request.AddParameter("sessionID", session_id);
                // exatrans_launched_from is forwarded unchanged on every save.
                request.AddParameter("exatrans_launched_from", exatrans_launched_from);

                // An unknown save_type adds no status, addendum or provider parameters. Only the
                // common fields go out.
                switch (save_type)
                {
                    // The save and autosave types send the same parameters. The server cannot tell
                    // them apart from this request.
                    case "save":
                    case "autosave":
                        // The status becomes Drafted only from these statuses. For any other
                        // status no study_status parameter is sent, and the server keeps the
                        // current one.
                        if (study_status == "UNR" || study_status == "Unread" ||
                            study_status == "DIC" || study_status == "DRFT" ||
                            study_status == "RE" || study_status == "Read")
                        {
                            request.AddParameter("study_description", "Drafted");
                            request.AddParameter("study_status", "DRFT");
                        }
                        // addendum_no is forced to 0 and is_addendum to false, whatever
                        // addendum_no the caller passed, so these types always write the base
                        // report with transcription_type F.
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    // SubmitForReview moves the study to TRAN from any current status, unlike
                    // save, which only drafts from the listed statuses. No addendum_no is sent.
                    case "SubmitForReview":
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    // No addendum_no is sent for this save type, so the server chooses it.
                    case "AddendumSubmitForReviewTran":
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    // Both addendum save types send identical parameters. The caller's addendum_no
                    // chooses which addendum is stored as a draft.
                    case "AddendumSaveRad":
                    case "AddendumSaveTran":
                        request.AddParameter("study_description", "Drafted");
                        request.AddParameter("study_status", "DRFT");
                        request.AddParameter("is_addendum", true);
                        // Only the addendum save and approve types pass the caller's addendum_no.
                        // All other types send 0 or nothing.
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    // Approving an addendum sets APP and sends flag "approve" and host_name, as a
                    // study approval does, but with is_addendum true and transcription_type A.
                    case "AddendumApproveRad":
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "A");
                        // The approving provider is the provider contact id, and provider_id is
                        // sent separately. Both are 0 for every non-approval save type.
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    // StudyApprove and StudyApproveNext send the same parameters. save_type, sent
                    // as a parameter, is the only value that differs between them.
                    case "StudyApproveNext":
                    case "StudyApprove":
                        request.AddParameter("save_type", save_type);
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        request.AddParameter("save_type", save_type);
                        break;
                    // Pre-approval is the only case that sends status PRAP, flag "pre-approve" and
                    // transcription_type P.
                    case "StudyPreApprove":
                        request.AddParameter("study_description", "Pre-Approved");
                        request.AddParameter("study_status", "PRAP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "pre-approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "P");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    // Not approving sends the provider ids and flag "notapprove", like an
                    // approval, but no host_name.
                    case "StudyNotApprove":
                        request.AddParameter("study_description", "NOT APPROVED");
                        request.AddParameter("study_status", "NOA");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "notapprove");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                }
                // patientName is added after the switch, so every save type carries it, including
                // one the switch does not know.
                request.AddParameter("patientName", patient_name);

                IRestResponse response = client.Execute(request);

                // The trace masks the session id as "***" while still logging content and patient
                // name. Trace output therefore holds report text.
                logger.LogTrace("SaveTranscriptionData Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "url={Url} host_name={HostName} content={Content} text_type={TextType} created_by={CreatedBy} patient_name={PatientName} " +
                    "addendum_no={AddendumNo} transcription_type={TranscriptionType} session_id={SessionId} company_id={CompanyId} client_ip={ClientIp} " +
                    "user_id={UserId} study_status={StudyStatus} save_type={SaveType} provider_id={ProviderId} referring_phy_id={ReferringPhyId} " +
                    "specialist_id={SpecialistId} facility_id={FacilityId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, url, host_name, content, text_type, created_by, patient_name, addendum_no,
                    transcription_type, "***", company_id, client_ip, user_id, study_status, save_type, provider_id,
                    referring_phy_id, specialist_id, facility_id);

                logger.LogTrace("SaveTranscriptionData Response: {Content}", response.Content);

                // The session check runs before the HTML test below. A login redirect or HTML body
                // gives the "error" dictionary, and only a null body reaches the null return.
                if (ValidateResponseOnSave(response))
                {
                    result.Add("error", "INVALID_SESSION");
                    return result;
                }


                // A null body also returns null, because "?? true" makes the null case take this
                // branch. Callers must therefore handle a null result as well as an "error" key
                // and an empty dictionary.
                if (response.Content?.TrimStart().StartsWith("<") ?? true)
                {
                    return null;

                }

                var serializer = new JavaScriptSerializer();

                // The parsed body replaces the empty dictionary. Its keys are whatever the server
                // put in its JSON object.
                result = serializer.Deserialize<Dictionary<string, object>>(response.Content);
            }
            catch (Exception ex)
            {
                // After an exception, the empty dictionary created at the top is returned, which
                // callers can tell from both the null and the "error" results.
                logger.LogError(ex, "Unable to SaveTranscriptionData");
            }
            return result;
        }

        /// <summary>
        /// Asynchronous create with the same status mapping as SaveTranscriptionData. It adds
        /// screen_name and isViewerOpen to the request and has no INVALID_SESSION result, so an
        /// expired session comes back as null.
        /// </summary>
        public async Task<Dictionary<string, object>> SaveTranscriptionDataAsync(long patient_id, long study_id, long order_id, string url,
            string host_name, string content, string text_type, long created_by, string patient_name, int addendum_no,
            string transcription_type, string session_id, long company_id, string client_ip, long user_id, string study_status,
            string save_type, string exatrans_launched_from, int provider_contact_id, int provider_id, int referring_phy_id,
            int specialist_id, int facility_id, string txPlainText, double reportCount, bool isViewerOpen)
        {
            var result = new Dictionary<string, object>();
            try
            {
                string source = ConfigurationManager.AppSettings["transcription_save"];
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.POST);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("patient_id", patient_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("order_id", order_id);
                // The caller's text_type is sent here, so async saves can store a text type other
                // than RT.
                request.AddParameter("text_type", text_type);
                request.AddParameter("created_by", created_by);
                request.AddParameter("transcription_data", content);
                request.AddParameter("company_id", company_id);
                request.AddParameter("client_ip", client_ip);
                request.AddParameter("user_id", user_id);
                request.AddParameter("referring_phy_id", referring_phy_id);
                request.AddParameter("specialist_id", specialist_id);
                request.AddParameter("facility_id", facility_id);
                request.AddParameter("transcription_text", txPlainText);
                request.AddParameter("report_count", reportCount);
                request.AddParameter("sessionID", session_id);
                request.AddParameter("exatrans_launched_from", exatrans_launched_from);
                // screen_name and isViewerOpen appear only in the async save and update requests.
                request.AddParameter("screen_name", "exa_trans");
                request.AddParameter("isViewerOpen", isViewerOpen);

                // The response is declared here and assigned after the switch, once every
                // parameter has been added.
                IRestResponse response;
                switch (save_type)
                {
                    case "save":
                    case "autosave":
                        if (study_status == "UNR" || study_status == "Unread" ||
                            study_status == "DIC" || study_status == "DRFT" ||
                            study_status == "RE" || study_status == "Read")
                        {
                            request.AddParameter("study_description", "Drafted");
                            request.AddParameter("study_status", "DRFT");
                        }
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "SubmitForReview":
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSubmitForReviewTran":
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSaveRad":
                    case "AddendumSaveTran":
                        request.AddParameter("study_description", "Drafted");
                        request.AddParameter("study_status", "DRFT");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumApproveRad":
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyApproveNext":
                    case "StudyApprove":
                        request.AddParameter("save_type", save_type);
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyPreApprove":
                        request.AddParameter("study_description", "Pre-Approved");
                        request.AddParameter("study_status", "PRAP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "pre-approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "P");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyNotApprove":
                        request.AddParameter("study_description", "NOT APPROVED");
                        request.AddParameter("study_status", "NOA");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "notapprove");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                }
                request.AddParameter("patientName", patient_name);

                // The request goes out only after patientName is added, so the parameter order
                // matches the synchronous save.
                response = await client.ExecuteTaskAsync(request);

                logger.LogTrace("SaveTranscriptionDataAsync Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "url={Url} host_name={HostName} content={Content} text_type={TextType} created_by={CreatedBy} patient_name={PatientName} " +
                    "addendum_no={AddendumNo} transcription_type={TranscriptionType} session_id={SessionId} company_id={CompanyId} client_ip={ClientIp} " +
                    "user_id={UserId} study_status={StudyStatus} save_type={SaveType} provider_id={ProviderId} referring_phy_id={ReferringPhyId} " +
                    "specialist_id={SpecialistId} facility_id={FacilityId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, url, host_name, content, text_type, created_by, patient_name, addendum_no,
                    transcription_type, "***", company_id, client_ip, user_id, study_status, save_type, provider_id,
                    referring_phy_id, specialist_id, facility_id);

                logger.LogTrace("SaveTranscriptionDataAsync Response: {Content}", response.Content);

                // An HTML or empty body returns null rather than an error dictionary. The session
                // check done in the synchronous save is not repeated here.
                if (response.Content?.TrimStart().StartsWith("<") ?? true)
                {
                    return null;
                }


                var serializer = new JavaScriptSerializer();

                // As in the synchronous save, the dictionary holds whatever keys the server's JSON
                // object had.
                result = serializer.Deserialize<Dictionary<string, object>>(response.Content);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to SaveTranscriptionDataAsync");
            }
            return result;
        }

        /// <summary>
        /// Updates an existing transcription, chosen by transcription_id, with a PUT. Its
        /// parameters and status mapping mirror the first save, except that save and autosave also
        /// draft from TRAN and NOA. It returns the parsed reply, an INVALID_SESSION dictionary or
        /// an empty dictionary.
        /// </summary>
        public Dictionary<string, object> UpdateTranscription(long patient_id, long study_id, long order_id, string url,
            string host_name, string content, string text_type, long created_by, string patient_name, int addendum_no,
            string transcription_type, string session_id, long transcription_id, long company_id, string client_ip, long user_id,
            string study_status, string save_type, string exatrans_launched_from, int provider_contact_id, int provider_id,
            int referring_phy_id, int specialist_id, int facility_id, string txPlainText, double reportCount)
        {
            var result = new Dictionary<string, object>();
            try
            {
                var client = new RestClient(host_name);
                // PUT is paired with the transcription_update key. The id parameter below tells
                // the server which record to change.
                var request = new RestRequest(Method.PUT);

                string source = ConfigurationManager.AppSettings["transcription_update"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("patient_id", patient_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("order_id", order_id);
                // Like the synchronous save, the synchronous update always sends "RT" as
                // text_type, whatever text_type the caller passed.
                request.AddParameter("text_type", "RT");
                request.AddParameter("created_by", created_by);
                request.AddParameter("addendum_no", addendum_no);
                request.AddParameter("transcription_data", content);
                request.AddParameter("company_id", company_id);
                request.AddParameter("client_ip", client_ip);
                request.AddParameter("user_id", user_id);
                // The transcription id goes as "id". patientName is added here, before the switch,
                // rather than after it as in the save methods.
                request.AddParameter("id", transcription_id);
                request.AddParameter("patientName", patient_name);
                request.AddParameter("referring_phy_id", referring_phy_id);
                request.AddParameter("specialist_id", specialist_id);
                request.AddParameter("facility_id", facility_id);
                request.AddParameter("transcription_text", txPlainText);
                request.AddParameter("report_count", reportCount);
                request.AddParameter("sessionID", session_id);
                request.AddParameter("exatrans_launched_from", exatrans_launched_from);

                // The switch adds the same per-type parameters as the save methods, apart from the
                // wider list of statuses that save and autosave accept.
                switch (save_type)
                {
                    case "save":
                    case "autosave":
                        // Unlike a first save, an update also moves TRAN and NOA back to Drafted.
                        if (study_status == "UNR" || study_status == "Unread" ||
                            study_status == "DIC" || study_status == "DRFT" ||
                            study_status == "TRAN" || study_status == "NOA" ||
                            study_status == "RE" || study_status == "Read")
                        {
                            request.AddParameter("study_description", "Drafted");
                            request.AddParameter("study_status", "DRFT");
                        }
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "SubmitForReview":
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSubmitForReviewTran":
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSaveRad":
                    case "AddendumSaveTran":
                        request.AddParameter("study_description", "Drafted");
                        request.AddParameter("study_status", "DRFT");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumApproveRad":
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyApproveNext":
                    case "StudyApprove":
                        request.AddParameter("save_type", save_type);
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        request.AddParameter("save_type", save_type);
                        break;
                    case "StudyPreApprove":
                        request.AddParameter("study_description", "Pre-Approved");
                        request.AddParameter("study_status", "PRAP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "pre-approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "P");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyNotApprove":
                        request.AddParameter("study_description", "NOT APPROVED");
                        request.AddParameter("study_status", "NOA");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "notapprove");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                }

                // The request is sent only once the switch has run, so every status parameter is
                // part of it.
                IRestResponse response = client.Execute(request);

                logger.LogTrace("UpdateTranscription Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "url={Url} host_name={HostName} content={Content} text_type={TextType} created_by={CreatedBy} patient_name={PatientName} " +
                    "addendum_no={AddendumNo} transcription_type={TranscriptionType} session_id={SessionId} company_id={CompanyId} client_ip={ClientIp} " +
                    "user_id={UserId} study_status={StudyStatus} save_type={SaveType} provider_id={ProviderId} referring_phy_id={ReferringPhyId} " +
                    "specialist_id={SpecialistId} facility_id={FacilityId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, url, host_name, content, text_type, created_by, patient_name, addendum_no,
                    transcription_type, "***", company_id, client_ip, user_id, study_status, save_type, provider_id,
                    referring_phy_id, specialist_id, facility_id);

                logger.LogTrace("UpdateTranscription Response: {Content}", response.Content);

                // There is no separate null-body return after this check. A body that passes the
                // check but is not JSON fails in deserialization, and the empty dictionary comes
                // back.
                if (ValidateResponseOnSave(response))
                {
                    result.Add("error", "INVALID_SESSION");
                    return result;
                }

                var serializer = new JavaScriptSerializer();

                // The server's JSON object becomes the result, as in the save methods.
                result = serializer.Deserialize<Dictionary<string, object>>(response.Content);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateTranscription");
            }
            return result;
        }

        /// <summary>
        /// Asynchronous update that sends the caller's text_type, screen_name and isViewerOpen. It
        /// has neither the session check nor the HTML check, so an HTML reply fails to parse and
        /// the caller gets the empty dictionary.
        /// </summary>
        public async Task<Dictionary<string, object>> UpdateTranscriptionAsync(long patient_id, long study_id, long order_id, string url,
            string host_name, string content, string text_type, long created_by, string patient_name, int addendum_no,
            string transcription_type, string session_id, long transcription_id, long company_id, string client_ip, long user_id,
            string study_status, string save_type, string exatrans_launched_from, int provider_contact_id, int provider_id,
            int referring_phy_id, int specialist_id, int facility_id, string txPlainText, double reportCount, bool isViewerOpen)
        {
            var result = new Dictionary<string, object>();
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.PUT);

                string source = ConfigurationManager.AppSettings["transcription_update"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("patient_id", patient_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("order_id", order_id);
                // The caller's text_type is sent, unlike the synchronous update, which fixes it to
                // RT.
                request.AddParameter("text_type", text_type);
                request.AddParameter("created_by", created_by);
                request.AddParameter("addendum_no", addendum_no);
                request.AddParameter("transcription_data", content);
                request.AddParameter("company_id", company_id);
                request.AddParameter("client_ip", client_ip);
                request.AddParameter("user_id", user_id);
                request.AddParameter("id", transcription_id);
                request.AddParameter("patientName", patient_name);
                request.AddParameter("referring_phy_id", referring_phy_id);
                request.AddParameter("specialist_id", specialist_id);
                request.AddParameter("facility_id", facility_id);
                request.AddParameter("transcription_text", txPlainText);
                request.AddParameter("report_count", reportCount);
                request.AddParameter("sessionID", session_id);
                request.AddParameter("exatrans_launched_from", exatrans_launched_from);
                // screen_name is fixed to "exa_trans" for async updates, as for async saves.
                request.AddParameter("screen_name", "exa_trans");
                request.AddParameter("isViewerOpen", isViewerOpen);

                IRestResponse response;
                switch (save_type)
                {
                    case "save":
                    case "autosave":
                        if (study_status == "UNR" || study_status == "Unread" ||
                            study_status == "DIC" || study_status == "DRFT" ||
                            study_status == "TRAN" || study_status == "NOA" ||
                            study_status == "RE" || study_status == "Read")
                        {
                            request.AddParameter("study_description", "Drafted");
                            request.AddParameter("study_status", "DRFT");
                        }
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "SubmitForReview":
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSubmitForReviewTran":
                        request.AddParameter("study_description", "Transcribed");
                        request.AddParameter("study_status", "TRAN");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumSaveRad":
                    case "AddendumSaveTran":
                        request.AddParameter("study_description", "Drafted");
                        request.AddParameter("study_status", "DRFT");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", 0);
                        request.AddParameter("provider_id", 0);
                        break;
                    case "AddendumApproveRad":
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", true);
                        request.AddParameter("addendum_no", addendum_no);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "A");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyApproveNext":
                    case "StudyApprove":
                        request.AddParameter("save_type", save_type);
                        request.AddParameter("study_description", "Approved");
                        request.AddParameter("study_status", "APP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyPreApprove":
                        request.AddParameter("study_description", "Pre-Approved");
                        request.AddParameter("study_status", "PRAP");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "pre-approve");
                        request.AddParameter("host_name", host_name);
                        request.AddParameter("transcription_type", "P");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                    case "StudyNotApprove":
                        request.AddParameter("study_description", "NOT APPROVED");
                        request.AddParameter("study_status", "NOA");
                        request.AddParameter("is_addendum", false);
                        request.AddParameter("addendum_no", 0);
                        request.AddParameter("flag", "notapprove");
                        request.AddParameter("transcription_type", "F");
                        request.AddParameter("approving_provider_id", provider_contact_id);
                        request.AddParameter("provider_id", provider_id);
                        break;
                }

                // The awaited call returns the response object. HTTP failures appear in its
                // content, which the deserializer below then has to handle.
                response = await client.ExecuteTaskAsync(request);

                logger.LogTrace("UpdateTranscriptionAsync Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "url={Url} host_name={HostName} content={Content} text_type={TextType} created_by={CreatedBy} patient_name={PatientName} " +
                    "addendum_no={AddendumNo} transcription_type={TranscriptionType} session_id={SessionId} company_id={CompanyId} client_ip={ClientIp} " +
                    "user_id={UserId} study_status={StudyStatus} save_type={SaveType} provider_id={ProviderId} referring_phy_id={ReferringPhyId} " +
                    "specialist_id={SpecialistId} facility_id={FacilityId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, url, host_name, content, text_type, created_by, patient_name, addendum_no,
                    transcription_type, "***", company_id, client_ip, user_id, study_status, save_type, provider_id,
                    referring_phy_id, specialist_id, facility_id);

                logger.LogTrace("UpdateTranscriptionAsync Response: {Content}", response.Content);

                var serializer = new JavaScriptSerializer();

                // Any non-JSON body, including an HTML login page, throws here, and the catch
                // returns the empty dictionary.
                result = serializer.Deserialize<Dictionary<string, object>>(response.Content);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateTranscriptionAsync");
            }
            return result;
        }

        /// <summary>
        /// Only keys that are columns of dtfrom and have non-null values are copied. Keys the
        /// server sends that have no merge-field definition are dropped.
        /// </summary>
        public void InsertMergeValues(DataTable dtfrom, DataRow dr, DataTable dTo, Dictionary<string, object> values)
        {
            // The loop walks dtfrom's columns, not the server values. The layout built by
            // GetMergeFields therefore decides which values are copied and in what order their
            // columns appear.
            for (int i = 0; i < dtfrom.Columns.Count; i++)
            {
                // Column names here are display names with spaces removed, so server keys must
                // match them exactly, for example "PatientName".
                string colName = dtfrom.Columns[i].ColumnName;
                if (values.Count > 0 && values.ContainsKey(colName))
                {
                    if (values[colName] != null)
                    {
                        // Every merge column is added under its plain name and again under a
                        // table-qualified name such as "Patient.first_name". DataTable.ToString
                        // gives the table name here. Plain names must be unique across all tables:
                        // a second table with the same key makes Columns.Add throw. That stops the
                        // remaining merges, and the caller's catch returns the table filled so
                        // far.
                        dTo.Columns.Add(colName);
                        // The column is added before it is written, and dr must belong to dTo for
                        // this indexer to find it.
                        dr[colName] = values[colName];

                        // The qualified copy uses the table name, so a Patient value under
                        // "PatientName" is also stored as "Patient.PatientName".
                        dTo.Columns.Add(dtfrom.ToString() + "." + colName);
                        dr[dtfrom.ToString() + "." + colName] = values[colName];
                    }
                }
            }
        }

        /// <summary>
        /// Builds an empty DataSet that describes the available merge fields: six category tables,
        /// a blank row in each, and one column per field display name. The ids passed in only
        /// appear in the trace log. The request itself sends just the base session and
        /// from=transcription.
        /// </summary>
        public DataSet GetMergeFields(string host_name, long order_id, long study_id, long company_id, long patient_id)
        {
            DataSet ds = new DataSet();
            try
            {
                string source = ConfigurationManager.AppSettings["select_mergefield"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // The base session id is sent as "session_id", like the other merge and lock
                // endpoints.
                request.AddParameter("session_id", basesessionId);
                request.AddParameter("from", "transcription");

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // A rows envelope is expected, with each row describing one merge field by
                // db_table and display_name.
                var mergeFields = serializer.Deserialize<ExaRowsResult>(response.Content);

                logger.LogTrace("GetMergeFields Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "host_name={HostName} company_id={CompanyId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, host_name, company_id);

                logger.LogTrace("GetMergeFields Response: {Content}", response.Content);

                // Table order in the DataSet is Exam_details, Provider, General, Patient,
                // Practice, Insurance. GetTranscriptionMergeValues walks the tables in this order,
                // so on duplicate column names the earlier table's column is the one that gets
                // created.
                DataTable dtExa = new DataTable();
                // All six tables are added to the DataSet before the loop, so even a failed loop
                // returns six tables, possibly without columns.
                dtExa.TableName = "Exam_details";
                ds.Tables.Add(dtExa);

                // Each table gets one blank row. GetTranscriptionMergeValues reads only these
                // tables' columns and writes values into its own table.
                DataRow drExa = dtExa.NewRow();
                dtExa.Rows.Add(drExa);

                DataTable dtGeneral = new DataTable();
                DataTable dtProvider = new DataTable();
                dtProvider.TableName = "Provider";
                ds.Tables.Add(dtProvider);
                dtGeneral.TableName = "General";
                ds.Tables.Add(dtGeneral);

                DataRow drGeneral = dtGeneral.NewRow();
                dtGeneral.Rows.Add(drGeneral);

                DataTable dtPatient = new DataTable();
                dtPatient.TableName = "Patient";
                DataRow drPatient = dtPatient.NewRow();
                dtPatient.Rows.Add(drPatient);
                ds.Tables.Add(dtPatient);

                DataTable dtPractice = new DataTable();
                dtPractice.TableName = "Practice";
                ds.Tables.Add(dtPractice);

                DataTable dtInsurance = new DataTable();
                dtInsurance.TableName = "Insurance";
                ds.Tables.Add(dtInsurance);
                DataRow drInsurance = dtInsurance.NewRow();
                dtInsurance.Rows.Add(drInsurance);

                DataRow drPractice = dtPractice.NewRow();
                dtPractice.Rows.Add(drPractice);

                DataRow drProvider = dtProvider.NewRow();
                dtProvider.Rows.Add(drProvider);
                // A null Result makes the foreach throw. The catch then returns the six tables as
                // built so far.
                foreach (Dictionary<string, object> dict in mergeFields.Result)
                {
                    // Rows whose db_table is not one of these six values are ignored. A row
                    // without a db_table key throws KeyNotFoundException, which ends the loop and
                    // returns the tables built so far.
                    switch (dict["db_table"])
                    {
                        case "provider":
                            AddDataColumns(dtProvider, dict, drProvider);
                            break;
                        case "examdetails":
                            AddDataColumns(dtExa, dict, drExa);
                            break;
                        case "practice":
                            AddDataColumns(dtPractice, dict, drPractice);
                            break;
                        case "general":
                            AddDataColumns(dtGeneral, dict, drGeneral);
                            break;
                        case "patient":
                            AddDataColumns(dtPatient, dict, drPatient);
                            break;
                        case "insurance":
                            AddDataColumns(dtInsurance, dict, drInsurance);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetMergeFields");
            }

            return ds;
        }
        /// <summary>
        /// Adds a column named after the field row's display_name. Other keys in the row produce no
        /// columns.
        /// </summary>
        private void AddDataColumns(DataTable table, Dictionary<string, object> dictionary, DataRow row)
        {

            // Only the display_name entry matters, so a field row without it adds nothing to the
            // table.
            foreach (var entry in dictionary)
            {
                if (entry.Key == "display_name") //Replacing sapce with empty 
                {
                    // Column names are display names with all spaces removed, so "Patient Name "
                    // becomes "PatientName". Two display names that differ only in spaces collapse
                    // into one column.
                    string columnName = ((string)entry.Value).Trim().Replace(" ", "");
                    // The Contains check lets repeated display names, or names that differ only in
                    // spaces, reuse one column instead of throwing on a second Add.
                    if (!table.Columns.Contains(columnName))
                        table.Columns.Add(columnName);
                }
            }
        }

        /// <summary>
        /// Returns a template's text from the "report" cache when a non-empty entry exists.
        /// Otherwise it fetches the text from the server and caches it for a day.
        /// </summary>
        public string GetReportTemplate(string host_name, long company_id, long template_id, string lastUpdatedDate)
        {
            logger.LogDebug("GetReportTemplate({HostName}, {CompanyId}, {TemplateId}, {LastUpdatedDate})", host_name, company_id, template_id, lastUpdatedDate);
            string template = string.Empty;

            // All templates share the "report" cache area, and the key below tells them apart.
            string cacheName = "report";
            // Template ids are only unique per host and company, so the key combines all three.
            // For company 3, template 12 and host "h" the key is "3.12.h".
            string cacheKey = string.Format("{0}.{1}.{2}", company_id.ToString(), template_id.ToString(), host_name);
            // The cache manager is obtained before the try, so a failure while obtaining it is not
            // caught by the cache-read catch below.
            CacheManager cacheManager = CacheManager.getInstance();

            try
            {
                // lastUpdatedDate goes to the cache lookup with the key, so a changed template
                // date can bypass an older cached entry.
                CacheManager.CacheItem cacheItem = cacheManager.getCacheItem(cacheName, cacheKey, lastUpdatedDate);

                if (cacheItem != null)
                {
                    // A hit fills template, and the length check below returns it without calling
                    // the server.
                    template = cacheItem.Value;
                }
            }
            catch (Exception ex)
            {
                // A cache read failure is logged and treated as a miss, so the server is still
                // asked for the template.
                logger.LogError(ex, "Unable to GetReportTemplate");
            }

            // An empty cached value counts as a miss, and an empty server result is never cached
            // (see below). A blank template is therefore fetched again on every call.
            if (template.Length > 0)
                return template;

            try
            {
                string source = ConfigurationManager.AppSettings["getReport_template"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("id", template_id);
                // The template fetch uses the stored sessionId, like the template list.
                request.AddParameter("sessionID", sessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var templates = serializer.Deserialize<ExaSingleResult>(response.Content);

                // A missing or null template_text becomes an empty string, which is then neither
                // returned from cache nor stored.
                if (templates?.Result != null)
                {
                    // The text is read from template_text in the single-object Result. A body that
                    // is not that shape throws and leaves template empty.
                    template = ResultHelpers.TryGet<string>(templates.Result, "template_text") ?? string.Empty;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetReportTemplate");
            }

            if (template.Length > 0)
            {
                try
                {
                    var cacheItem = new CacheManager.CacheItem(template);
                    // Cached templates are kept for one day.
                    CacheManager.CachePolicy cachePolicy = new CacheManager.CachePolicy(TimeSpan.FromDays(1), false);
                    // The item is saved under the same area and key that the lookup above used, so
                    // the next call with an accepted date finds it.
                    cacheManager.saveCacheItem(cacheName, cacheKey, cacheItem, cachePolicy);
                }
                catch (Exception ex)
                {
                    // A cache write failure is logged, and the fetched template is still returned.
                    logger.LogError(ex, "Unable to GetReportTemplate");
                }
            }
            
            return template;
        }

        /// <summary>
        /// Fetches one study's report format settings and flattens them into a one-row table
        /// through GetReportFormatSettings.
        /// </summary>
        public DataTable GetReportTemplateSettings(string host_name, long study_id, string session_id)
        {
            DataTable dt = new DataTable();
            try
            {
                string source = ConfigurationManager.AppSettings["get_settings"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // The caller's session id goes as "sessionID" together with the study id.
                request.AddParameter("study_id", study_id);
                request.AddParameter("sessionID", session_id);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("GetReportTemplateSettings Response: {Method} study_id={StudyId} host_name={HostName}", MethodBase.GetCurrentMethod(), study_id, host_name);
                logger.LogTrace("GetReportTemplateSettings Response: {Content}", response.Content);
                // Parsing is handed to GetReportFormatSettings, which catches its own errors and
                // still returns a table.
                dt = GetReportFormatSettings(response.Content);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetReportTemplateSettings");
            }

            return dt;
        }

        /// <summary>
        /// Turns a settings JSON body into a one-row DataTable, with one column per setting name
        /// and that setting's value in the row.
        /// </summary>
        public DataTable GetReportFormatSettings(string json)
        {
            DataTable dt = new DataTable();
            try
            {
                // Two body shapes are accepted: {"result": {"settings": {...}}} and {"response":
                // [{...}, ...]}. In the second, only the first element is used.
                var data = new JavaScriptSerializer().Deserialize<Dictionary<string, dynamic>>(json);

                // dict starts empty, so a body in neither accepted shape adds no columns.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                if (data != null)
                {
                    if (data.ContainsKey("result"))
                    {
                        // data["result"] is dynamic, so Count and ContainsKey are resolved at run
                        // time. A result value without these members throws a runtime binder
                        // exception into the catch.
                        if (data["result"]?.Count > 0)
                        {
                            if (data["result"].ContainsKey("settings") && data["result"]["settings"] != null)
                            {
                                // The dynamic settings value is assigned to dict. This works when
                                // it is a JSON object, which JavaScriptSerializer gives as
                                // Dictionary<string, object>.
                                dict = data["result"]["settings"];
                            }
                        }
                    }
                    else if (data.ContainsKey("response"))
                    {
                        if (data["response"] != null)
                        {
                            if (data["response"].Count > 0)
                            {
                                // Only element 0 of the response array is used, and later elements
                                // are ignored.
                                dict = data["response"][0];
                            }
                        }
                    }
                }

                // The result always has exactly one row. An unrecognised body gives one row with
                // no columns, not an empty table.
                DataRow dr = dt.NewRow();
                foreach (var d in dict)
                {

                    // Columns added by name alone are string columns, so every setting value is
                    // kept in string form, for example true becomes "True".
                    if (!dt.Columns.Contains(d.Key))
                        dt.Columns.Add(d.Key);
                    // A setting whose value is itself an object or array is stored as that
                    // object's string form, not as nested fields.
                    dr[d.Key] = d.Value;
                }

                dt.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetReportFormatSettings");
            }
            // After a caught error, the table may lack its row, because the row is added only
            // after every column has been set.
            return dt;
        }

        /// <summary>
        /// Fetches merge values for a study and flattens them into one row. The columns follow the
        /// layout in ds, and each value sits under both its plain and its table-qualified name.
        /// </summary>
        public DataTable GetTranscriptionMergeValues(DataSet ds, string host_name, long study_id, long order_id, long patient_id, long company_id)
        {
            DataTable newMergeTable = new DataTable();
            try
            {
                string source = ConfigurationManager.AppSettings["merge_values"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("study_id", study_id);
                request.AddParameter("patient_id", patient_id);
                request.AddParameter("order_id", order_id);
                request.AddParameter("company_id", company_id);
                // The base session id is sent as "session_id", as GetMergeFields does.
                request.AddParameter("session_id", basesessionId);

                // The single row is added before any column exists. Columns added later by
                // InsertMergeValues extend this same row, so every value lands in row 0.
                DataRow newRow = newMergeTable.NewRow();
                newMergeTable.Rows.Add(newRow);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("GetTranscriptionMergeValues Response: {Method} patient_id={PatientId} study_id={StudyId} order_id={OrderId} " +
                    "host_name={HostName} company_id={CompanyId}", MethodBase.GetCurrentMethod(),
                    patient_id, study_id, order_id, host_name, company_id);

                logger.LogTrace("GetTranscriptionMergeValues Response: {Content}", response.Content);

                var serializer = new JavaScriptSerializer();

                // The reply is a single object whose Result holds one dictionary per category,
                // keyed by lower-case names.
                var mergeFields = serializer.Deserialize<ExaSingleResult>(response.Content);
                
                
                // Only tables named here receive values. Each one reads the matching lower-case
                // key from the server result.
                if (mergeFields?.Result != null)
                {
                    // One exception anywhere in this loop ends it through the outer catch, so
                    // later tables get no values while earlier ones keep theirs.
                    for (int i = 0; i < ds.Tables.Count; i++)
                    {
                        DataTable dt = ds.Tables[i];

                        if (dt != null && dt.TableName != null)
                        {
                            switch (dt.TableName)
                            {
                                case "Patient":
                                    // The lower-case "patient" key feeds the "Patient" table. The
                                    // mapping between table and key names exists only in this
                                    // switch.
                                    var patientDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "patient");
                                    if (patientDictionary != null && patientDictionary.Count > 0)
                                        InsertMergeValues(dt, newRow, newMergeTable, patientDictionary);
                                    break;

                                case "Practice":
                                    var practiceDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "practice");
                                    if (practiceDictionary != null && practiceDictionary.Count > 0)
                                    {

                                        InsertMergeValues(dt, newRow, newMergeTable, practiceDictionary);
                                        // localeDateFormat is added without a table prefix so that
                                        // convertDateFormat's callers can read it by a fixed name.
                                        // Adding it twice would throw, so this relies on Practice
                                        // appearing once in the DataSet.
                                        if (new Dictionary<string, object>(practiceDictionary).ContainsKey("localeDateFormat"))
                                        {
                                            // localeDateFormat is added and written only when the
                                            // practice values contain it, so callers must check
                                            // that the column exists.
                                            newMergeTable.Columns.Add("localeDateFormat");
                                            newMergeTable.Rows[0]["localeDateFormat"] = practiceDictionary["localeDateFormat"];
                                        }

                                    }
                                    break;

                                case "General":
                                    var generalDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "general");
                                    if (generalDictionary != null && generalDictionary.Count > 0)
                                        InsertMergeValues(dt, newRow, newMergeTable, generalDictionary);
                                    break;

                                case "Exam_details":
                                    // Exam_details reads the "examdetails" key, which has no
                                    // underscore.
                                    var examDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "examdetails");
                                    if (examDictionary != null && examDictionary.Count > 0)
                                    {
                                        InsertMergeValues(dt, newRow, newMergeTable, examDictionary);
                                        // Date&Time exists only when exam details came back with
                                        // values, so templates that use it get nothing otherwise.
                                        newMergeTable.Columns.Add("Date&Time");
                                        // The timestamp is client local time in 24-hour form,
                                        // for example "03/07/24 14:05:09". It is only added
                                        // when exam details came back.
                                        newRow["Date&Time"] = DateTime.Now.ToString("MM/dd/yy HH:mm:ss");
                                    }
                                    break;

                                case "Provider":
                                    var providerDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "provider");
                                    if (providerDictionary != null && providerDictionary.Count > 0)
                                        InsertMergeValues(dt, newRow, newMergeTable, providerDictionary);
                                    break;

                                case "Insurance":
                                    var insuranceDictionary = ResultHelpers.TryGet<Dictionary<string, object>>(mergeFields.Result, "insurance");
                                    if (insuranceDictionary != null && insuranceDictionary.Count > 0)
                                        InsertMergeValues(dt, newRow, newMergeTable, insuranceDictionary);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetTranscriptionMergeValues");
            }
            // On failure the table still has its single row, filled with whatever columns were
            // added before the exception.
            return newMergeTable;
        }

        /// <summary>
        /// Creates a report template and returns the server's flag, "EXISTS" or "INSERT", or an
        /// empty string for any other or unreadable reply.
        /// </summary>
        public string SaveReportTemplate(string host_name, long company_id, long user_id, string content, string template_name,
            bool is_active, bool global, string modalities, string macroKeyword)
        {
            string message = "";
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.POST);

                string source = ConfigurationManager.AppSettings["insertReport_template"];
                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("user_id", user_id);
                request.AddParameter("template_text", content);
                request.AddParameter("template_name", template_name);
                // The global argument is sent as is_global, the same field the template list later
                // reads to hide global templates.
                request.AddParameter("is_global", global);
                request.AddParameter("is_active", is_active);
                request.AddParameter("sessionID", sessionId);
                // Modalities are sent as one string, and the template list later splits the stored
                // value on commas.
                request.AddParameter("modalities", modalities);
                request.AddParameter("template_macro_keyword", macroKeyword);
                request.AddParameter("screen_name", "EXATRANS"); //Access user screenname is EXATRANS, hence passing this screenname.
                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Read as a single-object envelope, so only the flag inside Result matters to the
                // caller.
                var templates = serializer.Deserialize<ExaSingleResult>(response.Content);
                // Any flag other than EXISTS or INSERT, or an unreadable response, yields an empty
                // string.
                switch (templates?.Result != null ? ResultHelpers.TryGet<string>(templates.Result, "flag") : null)
                {
                    case "EXISTS":
                        message = "EXISTS";
                        break;
                    case "INSERT":
                        message = "INSERT";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to SaveReportTemplate");
            }
            return message;
        }

        /// <summary>
        /// Updates a template by id, sending the same fields as SaveReportTemplate with PUT. It
        /// returns "EXISTS", "UPDATE" or an empty string.
        /// </summary>
        public string UpdateReportTemplate(string host_name, long company_id, long user_id, string content, string template_name,
            bool is_active, bool global, long template_id, string modalities, string macroKeyword)
        {
            string message = "";
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.PUT);
                // The settings key is spelled "upadateReport_template", and the config file has to
                // use that exact spelling.
                string source = ConfigurationManager.AppSettings["upadateReport_template"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("user_id", user_id);
                request.AddParameter("template_text", content);
                request.AddParameter("template_name", template_name);
                request.AddParameter("is_global", global);
                request.AddParameter("is_active", is_active);
                request.AddParameter("id", template_id);
                request.AddParameter("sessionID", sessionId);
                request.AddParameter("modalities", modalities);
                request.AddParameter("template_macro_keyword", macroKeyword);
                request.AddParameter("screen_name", "EXATRANS"); //Access user screenname is EXATRANS, hence passing this screenname.
                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                var templates = serializer.Deserialize<ExaSingleResult>(response.Content);
                // Any flag other than EXISTS or UPDATE, or an unreadable response, yields an empty
                // string.
                switch (templates?.Result != null ? ResultHelpers.TryGet<string>(templates.Result, "flag") : null)
                {
                    case "EXISTS":
                        message = "EXISTS";
                        break;
                    case "UPDATE":
                        message = "UPDATE";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateReportTemplate");
            }
            return message;
        }

        /// <summary>
        /// Deletes a template and returns "DELETE" on success, or an empty string otherwise. When
        /// the configured PUT is not answered with 200, a second request form is tried.
        /// </summary>
        public string DeleteReportTemplate(string host_name, long company_id, long user_id, long template_id)
        {
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.PUT);

                var source = ConfigurationManager.AppSettings["DeleteReportTemplate"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("user_id", user_id);
                request.AddParameter("id", template_id);
                request.AddParameter("sessionID", sessionId);

                // The first attempt is a PUT to the DeleteReportTemplate key, with form parameters
                // named company_id, user_id and id.
                IRestResponse response = client.Execute(request);

                // When the configured PUT is not answered with 200, the same delete is retried as
                // a DELETE with a JSON body. Success in either path needs a 200 and a non-null
                // Result object. Anything else returns an empty string.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var result = new JavaScriptSerializer().Deserialize<ExaSingleResult>(response.Content);

                    if (result?.Result != null)
                    {
                        return "DELETE";
                    }
                }
                else
                {
                    // A new request replaces the first, so none of the PUT's parameters carry over
                    // to the DELETE.
                    request = new RestRequest(Method.DELETE);
                    // The fallback uses the fixed "/reportTemplate" resource rather than a
                    // settings key, so changing the config does not move it.
                    request.Resource = "/reportTemplate";

                    request.AddHeader("CSRF-TOKEN", csrfToken);
                    request.AddCookie("_csrf", csrfCookie);

                    // The JSON body uses camelCase names, unlike the form parameters of the PUT
                    // path.
                    request.AddJsonBody(new
                    {
                        companyId = company_id,
                        userId = user_id,
                        templateId = template_id,
                        sessionId = sessionId
                    });

                    // The same client is reused, so the fallback goes to the same host as the
                    // first attempt.
                    response = client.Execute(request);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var result = new JavaScriptSerializer().Deserialize<ExaSingleResult>(response.Content);

                        if (result?.Result != null)
                        {
                            return "DELETE";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to DeleteReportTemplate");
            }
            // Reached when neither attempt gave a 200 with a Result, and after a logged exception.
            return string.Empty;
        }

        /// <summary>
        /// Locks or unlocks a study for the given user and only logs the outcome. It returns an
        /// empty string on every path, so callers learn nothing from the return value.
        /// </summary>
        public string LockUnLockStudy(string host_name, long company_id, long study_id, long userId, string userName, string lockType, string exatrans_launched_from)
        {
            try
            {
                // Unlocking uses its own endpoint key, and any other lockType, including "lock",
                // uses the LockUnlock key.
                string source = lockType == "unlock" ? ConfigurationManager.AppSettings["unLock"] : ConfigurationManager.AppSettings["LockUnlock"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.PUT);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("company_id", company_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("lockType", lockType);
                // The stored sessionId is used under every session name here, including the query
                // string, rather than basesessionId.
                request.AddParameter("exatsessionID", sessionId);
                request.AddParameter("lockMode", "manual");
                // The same session id is sent as a query parameter and under three body names.
                // Each copy is part of what the server receives, so removing any of them changes
                // the request.
                request.AddQueryParameter("session", sessionId);
                request.AddParameter("session_id", sessionId);
                request.AddParameter("sessionID", sessionId);
                request.AddParameter("user_id", userId);
                request.AddParameter("transcription_user", userName);
                request.AddParameter("isFrom", "transcription");
                request.AddParameter("exatrans_launched_from", exatrans_launched_from);

                // The request is a PUT whether locking or unlocking. Only the resource and the
                // lockType value differ.
                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                string code;
                // result starts as a placeholder object and is then overwritten by whichever
                // envelope parsed, possibly with null.
                var result = new object();

                // The lock response can carry Result as an array or as a single object. The rows
                // shape is tried first, and the object shape is used when that deserialization
                // throws.
                try
                {
                    var lockResult = serializer.Deserialize<ExaRowsResult>(response.Content);
                    code = lockResult?.Code;

                    result = lockResult?.Result;
                }
                catch
                {
                    // If this second parse also throws, the exception reaches the outer catch, and
                    // neither lock message is logged.
                    var lockResult = serializer.Deserialize<ExaSingleResult>(response.Content);

                    code = lockResult?.Code;

                    result = lockResult?.Result;
                }
                
                // A CSRF rejection is checked before the result, because such a response may still
                // carry a Result.
                if (code == "EBADCSRFTOKEN")
                {
                    logger.LogWarning("Error: CSRF token is invalid");
                }
                else if (result != null)
                {
                    // A successful lock is only logged. A reply with no code and a null Result
                    // logs nothing at all.
                    logger.LogInformation(lockType == "unlock" ? "Study unlocked" : "Study locked");
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to LockUnlockStudy");
            }
            // The lock state has to be read back with the lock transcription lookups when it
            // matters, because this value never changes.
            return string.Empty;
        }

        /// <summary>
        /// Updates a study's referring provider, specialist and facility, and returns true when the
        /// reply parsed without an Error.
        /// </summary>
        public bool UpdateStudyInfo(string host_name, long study_id, int ref_phy_id, int specialist_id, int facility_id)
        {
            logger.LogInformation("Updating study info - ref_id={RefId} - specialist_id={SpecialistId} - facility_id={FacilityId}", ref_phy_id, specialist_id, facility_id);
            try
            {
                string source = ConfigurationManager.AppSettings["updateStudyInfo"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.POST);

                // The study id is a path segment. With a setting of "/study/update" and study 42,
                // the resource is "/study/update/42".
                request.Resource = source + "/" + study_id.ToString();

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("referring_provider_id", ref_phy_id);
                request.AddParameter("specialist_id", specialist_id);
                request.AddParameter("facility_id", facility_id);
                // This update identifies the session with basesessionId as "session_id".
                request.AddParameter("session_id", basesessionId);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("UpdateStudyInfo Request: {Method} study_id={StudyId} host_name={HostName}, ref_phy_id={RefPhyId} specialist_id={SpecialistId} facility_id={FacilityId}",
                    MethodBase.GetCurrentMethod(), study_id, host_name, ref_phy_id, specialist_id, facility_id);

                logger.LogTrace("UpdateStudyInfo Response: {Content}", response.Content);

                var serializer = new JavaScriptSerializer();

                // Read as a rows envelope. Only Error is checked, so the Result content of the
                // reply is ignored.
                var detail = serializer.Deserialize<ExaRowsResult>(response.Content);

                // Success means the body parsed and carried no Error. A null or non-JSON body
                // throws, and the method returns false.
                return string.IsNullOrEmpty(detail.Error);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateStudyInfo");
                return false;
            }
        }

        /// <summary>
        /// Sends the chosen flag ids for one study and returns true when the reply parsed without
        /// an Error.
        /// </summary>
        public bool UpdateStudyFlag(string host_name, long study_id, long company_id, long user_id, long order_id, long patient_id, string flagIds, string session_id)
        {
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.PUT);

                string source = ConfigurationManager.AppSettings["transcriptionUpdateStudyFlag"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // flagIds goes as one string under "sFlags", unchanged, so its format is whatever
                // the caller built.
                request.AddParameter("sFlags", flagIds);
                // The study id is sent both as the single element of study_ids_array and as
                // study_id. The session goes in the query string.
                request.AddParameter("study_ids_array", study_id);
                request.AddParameter("company_id", company_id);
                request.AddParameter("user_id", user_id);
                request.AddParameter("patient_id", patient_id);
                request.AddParameter("study_id", study_id);
                request.AddParameter("order_id", order_id);
                request.AddParameter("screenName", "Transcription");
                // The session id goes in the query string as "sessionID", not as a form parameter.
                request.AddQueryParameter("sessionID", session_id);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("UpdateStudyFlag Response: {Content}", response.Content);

                var serializer = new JavaScriptSerializer();

                // Parsed as rows. A reply whose Result is an object would throw and return false
                // even if the server applied the flags.
                var detail = serializer.Deserialize<ExaRowsResult>(response.Content);

                return string.IsNullOrEmpty(detail.Error);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateStudyFlag");
                return false;
            }
        }

        /// <summary>
        /// Records one finding id and description against a study, and returns true when the reply
        /// has no Error.
        /// </summary>
        public bool UpdateStudyFindings(string host_name, long study_id, long order_id, int findingId, string findingDesc, string session_id, long user_id, long company_id)
        {
            try
            {
                var client = new RestClient(host_name);
                var request = new RestRequest(Method.POST);

                string source = ConfigurationManager.AppSettings["transcriptionUpdateStudyFindings"];

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // Ids are sent as strings here, while the finding id is sent as a number.
                request.AddParameter("studyIds", study_id.ToString());
                request.AddParameter("company_id", company_id.ToString());
                request.AddParameter("user_id", user_id.ToString());
                request.AddParameter("criticalFindingDescription", findingDesc);
                // The finding id goes as a number, so a findingId of 0 is sent as 0 rather than
                // left out.
                request.AddParameter("criticalFindingId", findingId);
                request.AddParameter("screenName", "Transcription");
                request.AddParameter("sessionID", session_id);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("UpdateStudyFindings Response: {Content}", response.Content);

                var serializer = new JavaScriptSerializer();

                // This reply is read as a single-object envelope, unlike the flag and study info
                // updates, which read rows.
                var detail = serializer.Deserialize<ExaSingleResult>(response.Content);

                return string.IsNullOrEmpty(detail.Error);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to UpdateStudyFindings");
                return false;
            }
        }

        /// <summary>
        /// Downloads the user's macro command text and writes it to the given file path. It returns
        /// true when the server reported no error.
        /// </summary>
        public bool GetMacroCommands(string host_name, long user_id, string myCommandsFileName)
        {
            try
            {
                // The key is getTranscriptionUserTemplatesXml. The text is written to the file
                // without being parsed or checked.
                string source = ConfigurationManager.AppSettings["getTranscriptionUserTemplatesXml"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                // user_id is sent as a string, which gives the same digits as the number form the
                // other calls send.
                request.AddParameter("user_id", user_id.ToString());
                request.AddParameter("sessionID", sessionId);

                IRestResponse response = client.Execute(request);

                logger.LogTrace("GetMacroCommands Response: {Content}", response.Content);

                // An HTML or empty body returns false before any parsing, so the command file
                // stays unchanged.
                if (response.Content?.TrimStart().StartsWith("<") ?? true)
                {
                    // An HTML or empty reply returns false before any parsing and before the file
                    // is touched.
                    return false;
                }


                var serializer = new JavaScriptSerializer();

                // result receives the command text from whichever envelope shape parsed.
                string result;
                bool error;

                try
                {
                    var detail = serializer.Deserialize<ExaRowsResult>(response.Content);

                    // In the rows shape, the first row's value (its one column) is the text. In
                    // the other shape, Result is itself the string, and InvalidOperationException
                    // from the first deserialization selects that path.
                    result = (dynamic)detail.Result?.FirstOrDefault()?.Values.FirstOrDefault();
                    error = string.IsNullOrEmpty(detail.Error);
                }
                catch (Exception shape) when (shape is InvalidOperationException || shape is InvalidCastException) // Mono's serializer throws InvalidCastException here
                {
                    // Only the two listed exception types reach this fallback. Any other, such as
                    // a non-string first value failing the dynamic conversion, goes to the outer
                    // catch, which returns false.
                    var detail = serializer.Deserialize<ExaResult<string>>(response.Content);

                    // In this shape Result is the command text itself, and Error is read the same
                    // way as in the rows shape.
                    result = detail.Result;
                    error = string.IsNullOrEmpty(detail.Error);
                }
                
                // The write creates or overwrites the file. A missing directory or a locked file
                // throws, and the method returns false even though the server answered.
                if (result != null)
                {
                    // The file is overwritten with the server text only when a value arrived. A
                    // null result leaves any earlier file in place.
                    System.IO.File.WriteAllText(myCommandsFileName, result);
                }

                // The return value is true when the server reported no error, whether or not a
                // file was written.
                return error;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetMacroCommands");
                return false;
            }
        }

        /// <summary>
        /// Returns the lock entries of a study by reading the body as a bare JSON array of lock
        /// records.
        /// </summary>
        public List<StudyLockResponse> getLockTranscription(string host_name, long study_id)
        {
            List<StudyLockResponse> studyLockList = new List<StudyLockResponse>();
            try
            {
                string source = ConfigurationManager.AppSettings["GetLockTranscription"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("study_id", study_id);
                request.AddParameter("session_id", basesessionId);

                IRestResponse response = client.Execute(request);

                var serializer = new JavaScriptSerializer();

                // Any deserialization failure leaves the empty list created at the top, which
                // callers see the same as no locks.
                studyLockList = serializer.Deserialize<List<StudyLockResponse>>(response.Content);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to getLockTranscription");
            }
            return studyLockList;
        }

        /// <summary>
        /// Asynchronous lock lookup that also sends isViewerOpen. It accepts a second reply shape
        /// when the bare-array read yields no entries.
        /// </summary>
        public async Task<List<StudyLockResponse>> GetLockTranscriptionAsync(string host_name, long study_id, bool isViewerOpen)
        {
            List<StudyLockResponse> studyLockList = new List<StudyLockResponse>();
            try
            {
                string source = ConfigurationManager.AppSettings["GetLockTranscription"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("study_id", study_id);
                request.AddParameter("session_id", basesessionId);
                // isViewerOpen is sent only by this lookup, not by the synchronous
                // getLockTranscription.
                request.AddParameter("isViewerOpen", isViewerOpen);

                IRestResponse response = await client.ExecuteTaskAsync(request);

                var serializer = new JavaScriptSerializer();

                // A body that deserializes to null makes the Count check below throw, and the
                // catch returns null to the caller.
                studyLockList = serializer.Deserialize<List<StudyLockResponse>>(response.Content);
                // An empty list means the body was not a bare array. It is then read as an object
                // whose Result holds a "rows" array, and only rows carrying study_id become lock
                // entries.
                if(studyLockList.Count == 0)
                {
                    // A fresh serializer rereads the same body as a single-object envelope holding
                    // a rows array.
                    var lockResult = new JavaScriptSerializer().Deserialize<ExaSingleResult>(response.Content);
                    // A body without a "rows" key, or with a non-array value, throws here. The
                    // catch then returns the empty list.
                    var rows = (ArrayList)(lockResult.Result["rows"]);

                        // Cast throws if any row is not a JSON object, and the catch then returns
                        // the empty list from the first read.
                        studyLockList = rows.Cast<Dictionary<string,object>>()
                            .Where(row => row.ContainsKey("study_id"))
                            .Select(row =>
                            {
                                return new StudyLockResponse
                                {
                                    hard_lock = ResultHelpers.TryGet<bool>(row, "hard_lock"),
                                    locked_by = ResultHelpers.TryGet<string>(row, "locked_by"),
                                    locked_dt = ResultHelpers.TryGet<DateTime>(row, "locked_dt"),
                                    lock_type = ResultHelpers.TryGet<string>(row, "lock_type"),
                                    study_id = ResultHelpers.TryGet<long>(row, "study_id"),
                                    transcription_status = ResultHelpers.TryGet<string>(row, "transcription_status"),
                                    transcription_user = ResultHelpers.TryGet<string>(row, "transcription_user"),
                                    user_name = ResultHelpers.TryGet<string>(row, "user_name"),
                                    user_id = ResultHelpers.TryGet<long>(row, "user_id")
                                };
                            } )
                            .ToList();
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to GetLockTranscriptionAsync");
            }
            return studyLockList;
        }

        /// <summary>
        /// Reads per-modality keyboard shortcuts for the viewer actions and returns one control set
        /// per config row.
        /// </summary>
        public List<KeyShortcutControls> getViewerToolsConfig(string host_name, long user_id)
        {
            List<KeyShortcutControls> keyShortcutControls = new List<KeyShortcutControls>();
            // A single default shortcut is created before the request and given to every action
            // that a row leaves out.
            KeyShortcut defaultKeyShortcut = new KeyShortcut();
            try
            {
                string source = ConfigurationManager.AppSettings["GetViewerToolsConfig"];

                var client = new RestClient(host_name);
                var request = new RestRequest(Method.GET);

                request.Resource = source;

                request.AddHeader("CSRF-TOKEN", csrfToken);
                request.AddCookie("_csrf", csrfCookie);

                request.AddParameter("user_id", user_id);
                request.AddParameter("session_id", basesessionId);
                // request_from is fixed to "exatrans", and the session goes as basesessionId under
                // "session_id".
                request.AddParameter("request_from", "exatrans");

                IRestResponse response = client.Execute(request);

                // An HTML or empty body returns an empty list rather than defaults, so callers
                // cannot tell "no configuration" from "session expired".
                if (response.Content?.TrimStart().StartsWith("<") ?? true)
                {
                    return keyShortcutControls;
                }

                var serializer = new JavaScriptSerializer();

                // A rows envelope is expected, with one row per modality.
                var configs = serializer.Deserialize<ExaRowsResult>(response.Content);

                if (configs != null)
                {
                    // A null Result throws here, and the catch returns the controls added so far,
                    // which is none.
                    for (int i = 0; i < configs.Result.Length; i++)
                    {
                        // Rows are dynamic dictionaries, so dict["approve"]["key"] resolves at run
                        // time. An action missing its key or shortcut entry throws
                        // KeyNotFoundException, and the catch returns the controls built from
                        // earlier rows.
                        Dictionary<string, dynamic> dict = configs.Result[i];
                        if (dict != null)
                        {
                            // Every missing action shares one default KeyShortcut instance.
                            // Changing it through one control changes it for all of them.
                            keyShortcutControls.Add(new KeyShortcutControls(
                                dict.ContainsKey("modality") ? dict["modality"] : "",
                                dict.ContainsKey("approve") ? new KeyShortcut(dict["approve"]["key"], dict["approve"]["shortcut"]) : defaultKeyShortcut,
                                dict.ContainsKey("approvenext") ? new KeyShortcut(dict["approvenext"]["key"], dict["approvenext"]["shortcut"]) : defaultKeyShortcut,
                                dict.ContainsKey("skip") ? new KeyShortcut(dict["skip"]["key"], dict["skip"]["shortcut"]) : defaultKeyShortcut,
                                dict.ContainsKey("save") ? new KeyShortcut(dict["save"]["key"], dict["save"]["shortcut"]) : defaultKeyShortcut,
                                dict.ContainsKey("preapprove") ? new KeyShortcut(dict["preapprove"]["key"], dict["preapprove"]["shortcut"]) : defaultKeyShortcut
                            ));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unable to getViewerToolsConfig");
            }
            // After an exception the list holds the controls built before the failing row, so a
            // partial list is possible.
            return keyShortcutControls;
        }
        /// <summary>
        /// Returns true when a response looks like an expired session. The synchronous load, the
        /// synchronous save and the synchronous update call it before they parse.
        /// </summary>
        public bool ValidateResponseOnSave(IRestResponse response)
        {
            try
            {
                // A session counts as invalid when the final URI went through a login page, or
                // when the body is HTML, detected by a leading '<'. A null body is not treated as
                // invalid here, while the save paths treat it separately.
                return response.ResponseUri.AbsolutePath.Contains("/login") || (response.Content?.TrimStart().StartsWith("<") ?? false);
            }catch(Exception ex)
            {
                // Any exception here counts as a valid session, for example when ResponseUri is
                // null, so the caller goes on to parse the body.
                logger.LogError(ex, "Unable to ValidateResponseOnSave");
                return false;
            }
        }

        /// <summary>
        /// Rewrites the date part of a date-time string into the pattern of the DateFormat app
        /// setting and leaves the time part as it was.
        /// </summary>
        public string convertDateFormat(string date, string browserLocale, string localeDateFormat)
        {
            try
            {
                // A null date throws on Trim and is caught, so null comes back as null. A blank
                // date is returned unchanged.
                if (string.IsNullOrEmpty(date.Trim()))
                {
                    // A string made only of spaces is returned with its spaces intact, because the
                    // test trims but the return does not.
                    return date;
                }

                // The split is on single spaces, so "03/07/2024 10:30 AM" gives datePart
                // "03/07/2024" and timePart "10:30 AM". A leading space gives an empty datePart,
                // which fails both parses.
                var dateSplit = date.Split(' ');
                var datePart = dateSplit[0];
                var timePart = string.Empty;
                // Only the first space separates the date from the time. Any further spaces stay
                // inside timePart.
                if (dateSplit.Length > 1)
                {
                    // The time part, such as "10:30 AM" or "14:30", is appended unchanged after
                    // the reformatted date.
                    timePart = string.Join(" ", dateSplit.Skip(1));
                }

                // Without a DateFormat setting, the date is returned exactly as given.
                string sFormat = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["DateFormat"]) ? ConfigurationManager.AppSettings["DateFormat"] : "";

                // Both conversions need DateFormat. If the browser-locale parse fails or no locale
                // is given, the localeDateFormat branch is tried, and with neither the date stays
                // as given.
                if (sFormat != string.Empty)
                {
                    // The browser locale is tried first. A locale name that CultureInfo does not
                    // know throws, and the catch returns the input unchanged.
                    if (!string.IsNullOrEmpty(browserLocale) &&
                        DateTime.TryParse(datePart, new CultureInfo(browserLocale), DateTimeStyles.None, out var d))
                    {
                        //  It's already an accepted date/time
                        var langPart = d.ToString(sFormat, CultureInfo.InvariantCulture);
                        // Trim removes the trailing space left when there was no time part.
                        date = $"{langPart} {timePart}".Trim();
                    }
                    else if (!string.IsNullOrEmpty(localeDateFormat))
                    {
                        // The server format is mapped to .NET patterns: "D" becomes "d", "Y"
                        // becomes "y", and lowercase "m" becomes month "M". For example,
                        // "mm/DD/YYYY" becomes "MM/dd/yyyy". Minutes cannot be expressed in this
                        // format.
                        localeDateFormat = localeDateFormat.Replace("D", "d").Replace("Y", "y").Replace("m", "M");
                        // The parse uses the invariant culture and needs datePart to match the
                        // converted pattern exactly, otherwise it throws and the input comes back.
                        // The output uses the current culture, unlike the branch above.
                        date = (DateTime.ParseExact(datePart, localeDateFormat, CultureInfo.InvariantCulture).ToString(sFormat) + " " + timePart).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the date is returned as it was, because the variable is only
                // reassigned after a successful parse.
                logger.LogError(ex, ex.Message);
            }
            // The returned value is the reformatted string only when one branch succeeded.
            // Otherwise it is the input.
            return date;
        }

        #region Nested

        /// <summary>
        /// Envelope for replies whose Result is an array of JSON objects. JavaScriptSerializer
        /// fills these properties by name, so a lower-case "result" key in the JSON fills Result.
        /// </summary>
        private class ExaRowsResult
        {
            /// <summary>
            /// Carries server codes such as EBADCSRFTOKEN, which LockUnLockStudy checks.
            /// </summary>
            public string Code { get; set; }
            /// <summary>
            /// The update methods, the macro download and UpdateStudyInfo treat any non-empty Error
            /// as failure.
            /// </summary>
            public string Error { get; set; }
            /// <summary>
            /// A JSON array of objects lands here. A Result that is an object or a string makes
            /// deserialization throw, and several callers catch that to try another envelope.
            /// </summary>
            public Dictionary<string, object>[] Result { get; set; }
        }

        /// <summary>
        /// Envelope for replies whose Result is one JSON object. Nested arrays inside it arrive as
        /// ArrayList and nested objects as Dictionary&lt;string, object&gt;, which is why the
        /// callers cast to those types.
        /// </summary>
        private class ExaSingleResult
        {
            public string Code { get; set; }
            public string Error { get; set; }
            /// <summary>
            /// Template text, merge value groups, lock rows and transcription blocks are all read
            /// as keys of this dictionary.
            /// </summary>
            public Dictionary<string, object> Result { get; set; }
        }

        /// <summary>
        /// Generic envelope for replies whose Result is a plain value. GetMacroCommands reads it
        /// with T as string.
        /// </summary>
        private class ExaResult<T>
        {
            public string Code { get; set; }
            public string Error { get; set; }
            /// <summary>
            /// Typed Result. A JSON value that cannot convert to T makes deserialization throw.
            /// </summary>
            public T Result { get; set; }
        }

        #endregion Nested
    }
}
