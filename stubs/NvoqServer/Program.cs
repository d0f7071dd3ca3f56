// Stands in for the nVoq dictation service: REST under /api (accounts, organizations, vocabulary, substitutions) and the dictation websocket at /api/dictation.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Nodes;
using NvoqServer;

var builder = WebApplication.CreateBuilder(args);
// The editor's websocket client sets TLS options and so needs wss://; a self-signed certificate for 127.0.0.1 serves any https --urls entry.
builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = SelfSigned()));
var app = builder.Build();
var store = new Store();
app.UseWebSockets();

// Every REST call carries Basic auth of an account; the websocket authenticates in STARTDICTATION.
app.Use(async (ctx, next) =>
{
    if (ctx.Request.Path.StartsWithSegments("/api") && !ctx.WebSockets.IsWebSocketRequest && store.Authenticate(ctx.Request.Headers.Authorization) == null)
    {
        ctx.Response.StatusCode = 401;
        ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"nvoq\"";
        await ctx.Response.WriteAsJsonAsync(new { error = "Unauthorized" });
        return;
    }
    await next();
});

IResult Json(JsonNode n, int status = 200) => Results.Content(n?.ToJsonString() ?? "null", "application/json", null, status);
IResult Error(int status, string message) => Json(new JsonObject { ["error"] = message }, status);
async Task<JsonObject> Body(HttpRequest r) { try { return (await JsonNode.ParseAsync(r.Body))?.AsObject(); } catch (Exception) { return null; } }
JsonArray Array(IEnumerable<JsonObject> items) => new(items.Select(i => (JsonNode)i.DeepClone()).ToArray());

app.MapGet("/api/accounts", () => { lock (store.Lock) return Json(Array(store.Accounts.Values)); });
app.MapPost("/api/accounts", async (HttpRequest r) =>
{
    var a = await Body(r);
    string user = (string)a?["username"];
    if (string.IsNullOrWhiteSpace(user)) return Error(400, "username is required");
    lock (store.Lock)
    {
        if (store.Accounts.ContainsKey(user)) return Error(409, "Account " + user + " already exists");
        string org = (string)a["clientGroup"] is string g && store.Orgs.ContainsKey(g) ? g : "org-200";
        return Json(store.AddAccount(a, (string)a["password"], org).DeepClone(), 201);
    }
});
app.MapGet("/api/accounts/{user}", (string user) => { lock (store.Lock) return store.Accounts.TryGetValue(user, out var a) ? Json(a.DeepClone()) : Error(404, "No account " + user); });
app.MapDelete("/api/accounts/{user}", (string user) =>
{
    lock (store.Lock)
    {
        if (!store.Accounts.Remove(user)) return Error(404, "No account " + user);
        store.Passwords.Remove(user);
        return Json(new JsonObject { ["deleted"] = user });
    }
});
app.MapGet("/api/organizations", () =>
{
    lock (store.Lock) return Json(store.OrgTree(store.Orgs.Values.First(o => o["parentId"] == null)["identifier"]!.ToString()));
});
app.MapGet("/api/organizations/{id}", (string id) => { lock (store.Lock) return store.Orgs.ContainsKey(id) ? Json(store.OrgAsAdmin(id)) : Error(404, "No organization " + id); });
app.MapGet("/api/organizations/{id}/plans", (string id) => { lock (store.Lock) return store.Orgs.ContainsKey(id) ? Json(Array(store.Plans.GetValueOrDefault(id, []))) : Error(404, "No organization " + id); });

// Vocabulary {written, soundsLike, id} and substitutions {original, replacement, id}, of an account or an organization.
foreach (var (kind, lists, add, upd, del, required) in new[]
{
    ("vocabulary", store.Vocabulary, "vocabs", "updated_vocabs", "deleted_vocabs", "written"),
    ("substitutions", store.Substitutions, "substitutions", "updated_substitutions", "deleted_substitutions", "original")
})
{
    string Owner(string scope, string id) => scope == "accounts" ? (store.Accounts.ContainsKey(id) ? "account:" + id : null) : (store.Orgs.ContainsKey(id) ? "org:" + id : null);
    app.MapGet("/api/{scope:regex(^(accounts|organizations)$)}/{id}/" + kind, (string scope, string id) =>
    {
        lock (store.Lock) return Owner(scope, id) is string o ? Json(Array(lists.GetValueOrDefault(o, []))) : Error(404, "No " + scope.TrimEnd('s') + " " + id);
    });
    app.MapPost("/api/{scope:regex(^(accounts|organizations)$)}/{id}/" + kind, async (string scope, string id, HttpRequest r) =>
    {
        var body = await Body(r);
        lock (store.Lock)
        {
            if (Owner(scope, id) is not string o) return Error(404, "No " + scope.TrimEnd('s') + " " + id);
            var list = lists.TryGetValue(o, out var l) ? l : lists[o] = [];
            var copy = list.Select(x => x.DeepClone().AsObject()).ToList();
            string err = store.Change(copy, body, add, upd, del, required);
            if (err != null) return Error(err.StartsWith("No entry") ? 404 : 400, err);
            list.Clear();
            list.AddRange(copy);
            return Json(Array(list));
        }
    });
}

app.Map("/api/dictation", async ctx =>
{
    if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
    using var ws = await ctx.WebSockets.AcceptWebSocketAsync();
    await new Dictation(ws, store, app.Logger).Run(ctx.RequestAborted);
});

app.Run();

// The hosted service presents a certificate from a public authority, but this stub creates a new
// self-signed one on every start, valid from a day before startup for one year, so a client must
// be set to accept it.
static X509Certificate2 SelfSigned()
{
    using var rsa = RSA.Create(2048);
    var req = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var san = new SubjectAlternativeNameBuilder();
    san.AddIpAddress(IPAddress.Loopback);
    san.AddDnsName("localhost");
    req.CertificateExtensions.Add(san.Build());
    using var cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
    return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
}
