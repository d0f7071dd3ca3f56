// Stands in for the Exa server: answers the editor's REST calls (ApiCalls, ExaClient), its raw command URLs (RemoteCall) and the Documents / Prior Reports pages from in-memory data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ExaServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Obj = System.Collections.Generic.Dictionary<string, object>;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
var app = builder.Build();
var store = Store.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));

// Registers one route: reads query and form, checks session and CSRF, then runs the handler
// under the store lock.
void Api(string verb, string path, Func<Req, Session, IResult> handler, Gate gate = Gate.Exa)
{
    app.MapMethods(path, new[] { verb }, async (HttpContext ctx) =>
    {
        var r = await Req.ReadAsync(ctx);
        lock (store)
        {
            var denied = Http.Check(store.session, r, gate, out var session);
            return denied ?? handler(r, session);
        }
    });
}

// ---- ExaClient ----
Api("GET", "/exa/ping", (r, s) => Http.Json(new Obj { ["result"] = "ok" }));
Api("GET", "/exa/user_settings", (r, s) =>
    Http.Json(new Obj { ["result"] = store.SettingsByUser.TryGetValue(r.Long("user_id"), out var v) ? v : null }));
Api("POST", "/exa/user_settings", (r, s) =>
{
    JsonNode body;
    try { body = JsonNode.Parse(r.Body ?? ""); } catch (JsonException) { body = null; }
    if (body is not JsonObject settings || r.Long("user_id") <= 0)
        return Http.Json(new Obj { ["error"] = "A JSON settings object and a user_id are required" }, 400);
    store.SettingsByUser[r.Long("user_id")] = settings;
    return Http.Json(new Obj { ["result"] = "ok" });
});

// ---- ApiCalls ----
Api("GET", "/exa/about/version", (r, s) => Http.Rows(new[] { new Obj { ["ExaTransSetup"] = store.exatrans_version } }));

Api("GET", "/exa/report_templates", (r, s) =>
{
    var list = store.templates.Where(t => t.company_id == r.Long("company_id") && t.is_active && (t.is_global || t.user_id == r.Long("user_id")));
    list = r["sortOrder"] == "DESC" ? list.OrderByDescending(t => t.template_name) : list.OrderBy(t => t.template_name);
    int size = r.Int("pageSize"), page = Math.Max(1, r.Int("pageNo"));
    if (size > 0)
        list = list.Skip((page - 1) * size).Take(size);
    return Http.Rows(list.Select(t => new Obj
    {
        ["id"] = t.id.ToString(), ["template_name"] = t.template_name, ["template_macro_keyword"] = t.template_macro_keyword,
        ["modalities"] = t.modalities, ["last_updated_dt"] = t.last_updated_dt, ["is_global"] = t.is_global, ["is_active"] = t.is_active
    }));
});

Api("GET", "/exa/report_templates/by_modality", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Error("Study not found");
    var modalityId = store.ModalityId(study.modality)?.ToString();
    var list = store.templates.Where(t => t.company_id == r.Long("company_id") && t.is_active && (t.is_global || t.user_id == r.Long("user_id"))
        && (!Store.ModalityIds(t).Any() || Store.ModalityIds(t).Contains(modalityId)));
    return Http.Rows(list.OrderBy(t => t.template_name).Select(t => new Obj
    {
        ["id"] = t.id.ToString(), ["template_name"] = t.template_name, ["last_updated_dt"] = t.last_updated_dt,
        ["template_macro_keyword"] = t.template_macro_keyword
    }));
});

Api("GET", "/exa/study_flags", (r, s) => Http.Rows(store.flags.Select(f => new Obj
{
    ["id"] = f.id.ToString(), ["is_active"] = f.is_active, ["description"] = f.description
})));

// The flags a study can carry: a bare array, as the editor reads it.
Api("GET", "/exa/study_flags/for_study", (r, s) =>
    store.Study(r.Long("ids")) == null
        ? Http.Json(Array.Empty<object>())
        : Http.Json(store.flags.Where(f => f.is_active).Select(f => new Obj { ["id"] = f.id, ["description"] = f.description })));

Api("PUT", "/exa/study_flags", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Error("Study not found");
    var ids = (r["sFlags"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(x => int.TryParse(x, out var id) ? id : 0).ToList();
    if (ids.Any(id => store.flags.All(f => f.id != id)))
        return Http.Error("Unknown flag");
    study.flag_ids = ids.Distinct().ToList();
    return Http.Rows(new[] { new Obj { ["study_id"] = study.id, ["flag_ids"] = string.Join(",", study.flag_ids) } });
});

Api("GET", "/exa/modalities", (r, s) => Http.Rows(store.modalities.Select(m => new Obj { ["id"] = m.id, ["modality_code"] = m.modality_code })));

Api("GET", "/exa/critical_findings", (r, s) => Http.Rows(store.findings.Select(f => new Obj
{
    ["id"] = f.id.ToString(), ["description"] = f.description, ["deactivated_dt"] = f.deactivated_dt
})));

Api("GET", "/exa/critical_findings/for_study", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Rows(Array.Empty<Obj>());
    var finding = store.findings.FirstOrDefault(f => f.id == study.critical_finding_id);
    return Http.Rows(new[] { new Obj
    {
        ["study_id"] = study.id, ["critical_finding_id"] = finding?.id.ToString(), ["critical_finding_description"] = finding?.description
    } });
});

Api("POST", "/exa/critical_findings", (r, s) =>
{
    var finding = store.findings.FirstOrDefault(f => f.id == r.Int("criticalFindingId") && string.IsNullOrEmpty(f.deactivated_dt));
    if (finding == null)
        return Http.Error("Unknown critical finding");
    var studies = (r["studyIds"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(x => store.Study(long.TryParse(x, out var id) ? id : 0)).ToList();
    if (studies.Count == 0 || studies.Contains(null))
        return Http.Error("Study not found");
    studies.ForEach(st => st.critical_finding_id = finding.id);
    return Http.Json(new Obj { ["result"] = new Obj { ["studyIds"] = r["studyIds"], ["criticalFindingId"] = finding.id } });
});

Api("GET", "/exa/transcriptions/addenda", (r, s) => Http.Rows(store.TranscriptionsOf(r.Long("study_id"))
    .Where(t => t.transcription_type == "A")
    .Select(t => new Obj { ["id"] = t.id.ToString(), ["addendum_no"] = t.addendum_no.ToString(), ["created_date"] = t.created_date })));

// The stored report of a study: the latest addendum (an empty list when there is none, as the
// Exa server sends it) and the main report when there is one.
Api("GET", "/exa/transcription", (r, s) =>
{
    var study = store.Study(r.Long("id"));
    if (study == null || study.patient_id != r.Long("patient_id"))
        return Http.Error("Study not found");
    Obj Block(Transcription t) => new Obj
    {
        ["id"] = t.id, ["transcription_data"] = t.transcription_data, ["study_status"] = study.study_status,
        ["addendum_no"] = t.addendum_no, ["provider_id"] = t.provider_id, ["text_type"] = t.text_type,
        ["transcription_type"] = t.transcription_type
    };
    var result = new Obj();
    var addendum = store.LatestAddendum(study.id);
    var main = store.MainReport(study.id);
    result["addendum_studies"] = addendum != null ? new[] { Block(addendum) } : Array.Empty<Obj>();
    if (main != null)
        result["report_data"] = new[] { Block(main) };
    return Http.Json(new Obj { ["result"] = result });
});

Api("POST", "/exa/transcription", (r, s) => SaveReport(r, s, false));
Api("PUT", "/exa/transcription", (r, s) => SaveReport(r, s, true));

Api("GET", "/exa/merge_fields", (r, s) => Http.Rows(store.merge_fields.Select(m => new Obj { ["db_table"] = m.db_table, ["display_name"] = m.display_name })));

Api("GET", "/exa/merge_values", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    return study == null ? Http.Error("Study not found") : Http.Json(new Obj { ["result"] = store.MergeValues(study) });
});

Api("GET", "/exa/report_settings", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null || store.facility.id != study.facility_id)
        return Http.Error("No report settings for this study");
    return Http.Json(new Obj { ["result"] = new Obj { ["settings"] = store.facility.report_settings } });
});

Api("GET", "/exa/report_template", (r, s) =>
{
    var t = store.Template(r.Long("id"));
    if (t == null || t.company_id != r.Long("company_id"))
        return Http.Error("Template not found");
    return Http.Json(new Obj { ["result"] = new Obj
    {
        ["id"] = t.id.ToString(), ["template_name"] = t.template_name, ["template_text"] = t.template_text, ["last_updated_dt"] = t.last_updated_dt
    } });
});

Api("POST", "/exa/report_template", (r, s) => SaveTemplate(r, null));
Api("PUT", "/exa/report_template", (r, s) =>
{
    var t = store.Template(r.Long("id"));
    return t == null || t.company_id != r.Long("company_id") ? Http.Error("Template not found", 404) : SaveTemplate(r, t);
});
Api("PUT", "/exa/report_template/delete", (r, s) => DeleteTemplate(r.Long("id"), r.Long("company_id")));
// The editor's fallback when the PUT above is not answered with 200: a JSON body.
Api("DELETE", "/reportTemplate", (r, s) => DeleteTemplate(r.Long("templateId"), r.Long("companyId")));

Api("PUT", "/exa/study_lock", (r, s) => LockStudy(r, s, true), Gate.Lock);
Api("PUT", "/exa/study_lock/unlock", (r, s) => LockStudy(r, s, false), Gate.Lock);
Api("GET", "/exa/study_lock", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study?.locked == null)
        return Http.Json(Array.Empty<object>());
    // Dates in the \/Date(ms)\/ form the editor's serializer reads into a DateTime.
    long ms = new DateTimeOffset(study.locked.locked_dt).ToUnixTimeMilliseconds();
    var json = JsonSerializer.Serialize(new[] { new Obj
    {
        ["study_id"] = study.id, ["user_id"] = study.locked.user_id, ["hard_lock"] = false, ["locked_dt"] = "@DATE@",
        ["locked_by"] = study.locked.user_name, ["lock_type"] = study.locked.lock_type,
        ["transcription_user"] = study.locked.transcription_user, ["transcription_status"] = study.study_status,
        ["user_name"] = study.locked.user_name
    } }, Http.Out).Replace("\"@DATE@\"", $"\"\\/Date({ms})\\/\"");
    return Results.Text(json, "application/json; charset=utf-8", Encoding.UTF8);
});

Api("POST", "/exa/study_info/{studyId}", (r, s) =>
{
    var study = store.Study(long.TryParse(r.Ctx.Request.RouteValues["studyId"]?.ToString(), out var id) ? id : 0);
    if (study == null)
        return Http.Error("Study not found");
    if (r.Int("referring_provider_id") > 0) study.referring_physician_id = r.Int("referring_provider_id");
    if (r.Int("specialist_id") > 0) study.specialist_id = r.Int("specialist_id");
    if (r.Int("facility_id") > 0)
    {
        if (r.Int("facility_id") != store.facility.id)
            return Http.Error("Unknown facility");
        study.facility_id = r.Int("facility_id");
    }
    return Http.Rows(new[] { new Obj { ["study_id"] = study.id } });
});

Api("GET", "/exa/user_commands", (r, s) =>
    Http.Json(new Obj { ["result"] = store.User(r.Long("user_id"))?.macro_commands_xml }));

Api("GET", "/exa/viewer_tools", (r, s) =>
    Http.Rows((IEnumerable<object>)store.User(r.Long("user_id"))?.viewer_tools ?? Array.Empty<object>()));

// ---- RemoteCall: raw command URLs ----
Api("GET", "/api/ext/study_transcription/{studyId}", (r, s) =>
{
    var study = store.Study(long.TryParse(r.Ctx.Request.RouteValues["studyId"]?.ToString(), out var id) ? id : 0);
    if (study == null)
        return Http.Json(new Obj { ["err"] = "Study not found", ["response"] = null });
    var patient = store.Patient(study.patient_id);
    var transcription = store.TranscriptionsOf(study.id).Select(t => new Obj
    {
        ["transcription_id"] = t.id, ["addendum_no"] = t.addendum_no, ["text_type"] = t.text_type,
        ["transcription_type"] = t.transcription_type, ["transcription_data"] = t.transcription_data,
        ["study_status"] = study.study_status, ["created_by"] = t.created_by
    }).ToList();
    return Http.Json(new Obj
    {
        ["err"] = null,
        ["response"] = new Obj
        {
            ["study_id"] = study.id, ["order_id"] = study.order_id, ["patient_id"] = study.patient_id, ["company_id"] = store.company.id,
            ["study_status"] = study.study_status, ["last_name"] = patient?.last_name, ["first_name"] = patient?.first_name,
            ["middle_name"] = patient?.middle_name, ["birth_date"] = patient?.birth_date, ["gender"] = patient?.gender,
            ["accession_no"] = study.accession_no, ["referring_physician_id"] = study.referring_physician_id,
            ["study_description"] = study.study_description, ["body_part"] = study.body_part, ["stat_level"] = study.stat_level,
            ["modality"] = study.modality, ["facility_id"] = study.facility_id, ["report_count"] = study.report_count,
            ["critical_finding_id"] = study.critical_finding_id?.ToString(),
            ["flag_id"] = study.flag_ids.Select(f => f.ToString()).ToArray(),
            ["transcription"] = transcription, ["merge_fields"] = new Obj()
        }
    });
}, Gate.Base);

Api("GET", "/api/ext/facilities/{companyCode}", (r, s) =>
    r.Ctx.Request.RouteValues["companyCode"]?.ToString() != store.company.company_code
        ? Http.Json(new Obj { ["err"] = "Company not found", ["response"] = null })
        : Http.Json(new Obj { ["err"] = null, ["response"] = new[] { new Obj { ["id"] = store.facility.id, ["facility_name"] = store.facility.facility_name } } }),
    Gate.Base);

// reportformat (facility change) and reportFormat (the older call): routes match without case.
Api("GET", "/api/ext/reportformat/{studyId}", (r, s) =>
{
    var study = store.Study(long.TryParse(r.Ctx.Request.RouteValues["studyId"]?.ToString(), out var id) ? id : 0);
    long facilityId = r["facility_id"] != null ? r.Long("facility_id") : study?.facility_id ?? 0;
    if (study == null || facilityId != store.facility.id)
        return Http.Json(new Obj { ["err"] = "No report format for this study and facility", ["response"] = null });
    return Http.Json(new Obj { ["err"] = null, ["response"] = new[] { store.facility.report_settings } });
}, Gate.Base);

Api("POST", "/api/ext/cmd/{companyCode}", (r, s) =>
{
    var cmd = QueryHelpers.ParseQuery(r.Body ?? "");
    string Arg(string name) => cmd.TryGetValue(name, out var v) ? v.ToString() : null;
    switch (Arg("CMD"))
    {
        case "GET_PWD":
            // The password is kept as the server keeps it; the editor decrypts it.
            return Arg("UID") == store.user.fd_uid
                ? Results.Text(store.user.fd_password, "text/plain; charset=utf-8", Encoding.UTF8)
                : Results.Text("", "text/plain", Encoding.UTF8, 404);
        case "GET_TEMPLATE_XML":
            var t = store.Template(long.TryParse(Arg("FACILITY_ID"), out var tid) ? tid : 0);
            var b64 = t == null ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(t.template_text ?? ""));
            return Results.Text($"<TxTemplate><TxTemplate-binary>{b64}</TxTemplate-binary></TxTemplate>", "text/xml; charset=utf-8", Encoding.UTF8);
        default:
            return Results.Text("Unknown command", "text/plain", Encoding.UTF8, 400);
    }
}, Gate.Command);

// ---- WebView pages ----
Api("GET", "/studyDocuments", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Page("Documents", "<p>Study not found.</p>");
    var docs = store.documents.Where(d => d.study_id == study.id).OrderBy(d => d.id).ToList();
    var items = docs.Select(d => $"<li>{Http.H(d.created_dt)} - {Http.H(d.document_type)}: {Http.H(d.file_name)}</li>");
    return Http.Page($"Documents - {study.accession_no}", docs.Count == 0 ? "<p>No documents.</p>" : $"<ul>{string.Concat(items)}</ul>");
}, Gate.Page);

Api("GET", "/studyReports", (r, s) =>
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Page("Prior Reports", "<p>Study not found.</p>");
    var priors = store.studies.Where(p => p.patient_id == study.patient_id && p.id != study.id).OrderByDescending(p => p.id).ToList();
    var items = priors.Select(p =>
    {
        var texts = store.TranscriptionsOf(p.id).OrderBy(t => t.addendum_no)
            .Select(t => $"<p>{(t.transcription_type == "A" ? $"Addendum {t.addendum_no}: " : "")}{Http.H(t.transcription_text).Replace("\n", "<br>")}</p>");
        return $"<li><b>{Http.H(p.study_date)} {Http.H(p.study_description)}</b> ({Http.H(p.status_description)}){string.Concat(texts)}</li>";
    });
    return Http.Page("Prior Reports", priors.Count == 0 ? "<p>No prior reports.</p>" : $"<ul>{string.Concat(items)}</ul>");
}, Gate.Page);

app.Run();

// Stores a new or changed report (the save and update calls) and answers with the stored ids.
IResult SaveReport(Req r, Session s, bool update)
{
    var study = store.Study(r.Long("study_id"));
    if (study == null || study.patient_id != r.Long("patient_id"))
        return Http.Error("Study not found");
    bool isAddendum = r.Bool("is_addendum");
    Transcription t;
    string msg = update ? "UPDATE" : "INSERT";
    if (update)
    {
        t = store.transcriptions.FirstOrDefault(x => x.id == r.Long("id") && x.study_id == study.id);
        if (t == null)
            return Http.Error("Transcription not found");
        // An addendum written over an approved main report becomes a new addendum; the report stays.
        if (isAddendum && t.transcription_type != "A")
        {
            t = store.NewAddendum(study.id, r.Int("addendum_no"));
            msg = "INSERT";
        }
    }
    else if (isAddendum)
    {
        t = store.NewAddendum(study.id, r.Int("addendum_no"));
    }
    else
    {
        // A study has one main report: a second one is refused.
        var existing = store.MainReport(study.id);
        if (existing != null)
            return Http.Rows(new[] { new Obj { ["msg"] = "EXISTS", ["id"] = existing.id, ["study_id"] = study.id } });
        t = store.NewTranscription(study.id, "F", 0);
    }

    t.transcription_data = r["transcription_data"] ?? "";
    t.transcription_text = r["transcription_text"] ?? "";
    t.text_type = r["text_type"] ?? t.text_type ?? "RT";
    if (!isAddendum && r["transcription_type"] != null)
        t.transcription_type = r["transcription_type"];
    if (r.Long("created_by") > 0 && t.created_by == 0)
        t.created_by = r.Long("created_by");
    if (r.Int("provider_id") > 0)
        t.provider_id = r.Int("provider_id");

    if (r["study_status"] != null)
        store.SetStatus(study, r["study_status"], r["study_description"], r.Int("approving_provider_id"));
    study.report_count = r.Double("report_count") ?? study.report_count;
    if (r.Int("facility_id") > 0) study.facility_id = r.Int("facility_id");
    if (r.Int("referring_phy_id") > 0) study.referring_physician_id = r.Int("referring_phy_id");
    if (r.Int("specialist_id") > 0) study.specialist_id = r.Int("specialist_id");

    var row = new Obj
    {
        ["id"] = t.id, ["transcription_id"] = t.id, ["study_id"] = study.id, ["addendum_no"] = t.addendum_no,
        ["study_status"] = study.study_status, ["msg"] = msg
    };
    if (r["save_type"] == "StudyApproveNext")
        row["nextStudyID"] = store.NextStudy(study, s.user_id);
    return Http.Rows(new[] { row });
}

// Inserts (template null) or updates a report template; a name another template has is refused.
IResult SaveTemplate(Req r, Template t)
{
    var name = (r["template_name"] ?? "").Trim();
    if (name.Length == 0)
        return Http.Error("template_name is required");
    if (store.templates.Any(x => x != t && x.company_id == r.Long("company_id") && string.Equals(x.template_name, name, StringComparison.OrdinalIgnoreCase)))
        return Http.Json(new Obj { ["result"] = new Obj { ["flag"] = "EXISTS" } });
    bool insert = t == null;
    if (insert)
    {
        t = new Template { id = store.templates.Count == 0 ? 201 : store.templates.Max(x => x.id) + 1, company_id = r.Long("company_id"), user_id = r.Long("user_id") };
        store.templates.Add(t);
    }
    t.template_name = name;
    t.template_text = r["template_text"] ?? "";
    t.is_global = r.Bool("is_global");
    t.is_active = r.Bool("is_active");
    t.modalities = r["modalities"] ?? "";
    t.template_macro_keyword = r["template_macro_keyword"] ?? "";
    t.last_updated_dt = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
    return Http.Json(new Obj { ["result"] = new Obj { ["flag"] = insert ? "INSERT" : "UPDATE", ["id"] = t.id.ToString() } });
}

IResult DeleteTemplate(long id, long companyId)
{
    var t = store.Template(id);
    if (t == null || t.company_id != companyId)
        return Http.Error("Template not found", 404);
    store.templates.Remove(t);
    return Http.Json(new Obj { ["result"] = new Obj { ["id"] = t.id.ToString(), ["flag"] = "DELETE" } });
}

// Locks a study for the user, or frees it; a study another user holds stays theirs.
IResult LockStudy(Req r, Session s, bool lockIt)
{
    var study = store.Study(r.Long("study_id"));
    if (study == null)
        return Http.Error("Study not found");
    long userId = r.Long("user_id");
    if (study.locked == null || study.locked.user_id == userId)
    {
        study.locked = lockIt
            ? new StudyLock
            {
                user_id = userId, user_name = store.User(userId)?.username ?? r["transcription_user"],
                transcription_user = r["transcription_user"], lock_type = r["lockMode"] ?? "manual", locked_dt = DateTime.Now
            }
            : null;
    }
    return Http.Rows(new[] { new Obj
    {
        ["study_id"] = study.id, ["locked"] = study.locked != null, ["locked_by"] = study.locked?.user_name,
        ["user_id"] = study.locked?.user_id, ["lock_type"] = study.locked?.lock_type
    } });
}

/// <summary>Which session id a route takes, and whether it checks the CSRF token.</summary>
enum Gate { Exa, Lock, Base, Command, Page }

/// <summary>Query and form values of one request (first value of a repeated name), plus a non-form body.</summary>
sealed class Req
{
    public HttpContext Ctx;
    public string Body;
    readonly Dictionary<string, string> values = new();

    public static async Task<Req> ReadAsync(HttpContext ctx)
    {
        var r = new Req { Ctx = ctx };
        foreach (var q in ctx.Request.Query)
            r.values.TryAdd(q.Key, q.Value.FirstOrDefault());
        if (ctx.Request.HasFormContentType)
        {
            foreach (var f in await ctx.Request.ReadFormAsync())
                r.values.TryAdd(f.Key, f.Value.FirstOrDefault());
        }
        else
        {
            using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
            r.Body = await reader.ReadToEndAsync();
            // The DELETE fallback sends its values as a JSON object.
            if (ctx.Request.ContentType?.StartsWith("application/json") == true && r.Body.TrimStart().StartsWith("{"))
            {
                try
                {
                    foreach (var p in JsonNode.Parse(r.Body).AsObject())
                        if (p.Value is JsonValue v)
                            r.values.TryAdd(p.Key, v.ToString());
                }
                catch (JsonException)
                {
                }
            }
        }
        return r;
    }

    public string this[string name] => values.TryGetValue(name, out var v) ? v : null;
    public long Long(string name) => long.TryParse(this[name], out var v) ? v : 0;
    public int Int(string name) => int.TryParse(this[name], out var v) ? v : 0;
    public bool Bool(string name) => bool.TryParse(this[name], out var v) && v;

    /// <summary>The editor formats doubles in its own culture, so a decimal comma is read too.</summary>
    public double? Double(string name) =>
        double.TryParse(this[name]?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : null;
}

static class Http
{
    public static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static IResult Json(object o, int status = 200) =>
        Results.Text(JsonSerializer.Serialize(o, Out), "application/json; charset=utf-8", Encoding.UTF8, status);

    public static IResult Rows(IEnumerable<object> rows) => Json(new Obj { ["result"] = rows.ToArray() });

    public static IResult Error(string message, int status = 200) => Json(new Obj { ["error"] = message }, status);

    public static string H(string s) => WebUtility.HtmlEncode(s ?? "");

    public static IResult Page(string title, string body) =>
        Results.Text($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{H(title)}</title></head><body><h3>{H(title)}</h3>{body}</body></html>",
            "text/html; charset=utf-8", Encoding.UTF8);

    /// <summary>What the server answers a request whose session it does not know.</summary>
    public static IResult LoginPage() =>
        Results.Text("<!DOCTYPE html><html><head><title>Login</title><script>function DoLogin(){document.getElementById('msg').style.display='block';}</script></head>" +
            "<body onload=\"DoLogin()\"><p id=\"msg\" style=\"display:none\">Your session has expired. Please log in again.</p></body></html>",
            "text/html; charset=utf-8", Encoding.UTF8);

    /// <summary>
    /// Every session id a request names must be the one its parameter stands for: sessionID the
    /// editor's session, session_id and session the base session (lock calls send the editor's
    /// session under those names too, so they take either); command URLs and pages are named by
    /// their session or session_id alone. An unknown or missing session gets the
    /// login page. Then the CSRF-TOKEN header must be the session's token and a _csrf cookie, when
    /// sent, its cookie; otherwise the EBADCSRFTOKEN error. Pages (a browser) and the template XML
    /// command (sent without a token) are checked by session only.
    /// </summary>
    public static IResult Check(Session session, Req r, Gate gate, out Session found)
    {
        found = null;
        bool any = false, ok = true;
        void Id(string name, bool takesBase, bool takesExa)
        {
            var v = r[name];
            if (v == null)
                return;
            any = true;
            ok &= (takesBase && v == session.base_session_id) || (takesExa && v == session.session_id);
        }
        if (gate == Gate.Base || gate == Gate.Command)
        {
            // The command URLs carry the launch query too, so only ?session= names the session.
            Id("session", true, false);
        }
        else if (gate == Gate.Page)
        {
            Id("session_id", true, false);
        }
        else
        {
            Id("sessionID", false, true);
            Id("sessionId", false, true);
            Id("session_id", true, gate == Gate.Lock);
            Id("session", true, gate == Gate.Lock);
        }
        if (!any || !ok)
            return LoginPage();
        found = session;

        bool csrf = gate != Gate.Page && !(gate == Gate.Command && r.Body?.Contains("CMD=GET_TEMPLATE_XML") == true);
        var cookie = r.Ctx.Request.Cookies["_csrf"];
        if (csrf && (r.Ctx.Request.Headers["CSRF-TOKEN"].ToString() != session.csrf_token || (cookie != null && cookie != session.csrf_cookie)))
            return Json(new Obj { ["code"] = "EBADCSRFTOKEN", ["message"] = "invalid csrf token" }, 403);
        return null;
    }
}
