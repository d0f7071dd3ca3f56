// Stands in for the nVoq service's data: accounts, organisations, plans, vocabulary and substitutions, kept in memory.
using System.Text;
using System.Text.Json.Nodes;

namespace NvoqServer
{
    /// <summary>
    /// Nothing is written to disk, so accounts, vocabulary and substitutions added through the API
    /// are lost when the process stops, unlike on the hosted service.
    /// </summary>
    public class Store
    {
        public readonly object Lock = new();
        public readonly Dictionary<string, string> Passwords = new(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, JsonObject> Accounts = new(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, JsonObject> Orgs = new();
        public readonly Dictionary<string, List<JsonObject>> Plans = new();
        // Keyed "account:{user}" or "org:{id}".
        public readonly Dictionary<string, List<JsonObject>> Vocabulary = new(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, List<JsonObject>> Substitutions = new(StringComparer.OrdinalIgnoreCase);
        private int nextId = 100;

        public Store()
        {
            AddOrg("org-100", "Radiology Enterprise", "enterprise", null);
            AddOrg("org-200", "Reading Group", "group", "org-100");
            Plans["org-100"] = [new JsonObject { ["displayName"] = "Enterprise", ["description"] = "Enterprise dictation plan", ["rateCategory"] = "enterprise", ["chargeType"] = "enterprise", ["identifier"] = "plan-1" }];
            AddAccount(new JsonObject { ["username"] = "nvoquser", ["firstName"] = "Dana", ["lastName"] = "Reader", ["email"] = "dana.reader@example.com", ["plan"] = "plan-1" }, "nvoqpass", "org-200");
            Vocabulary["account:nvoquser"] = [Entry("v1", "written", "Dr. Reader", "soundsLike", "doctor reader")];
            Vocabulary["org:org-100"] = [Entry("v2", "written", "CT", "soundsLike", "see tee")];
            Substitutions["account:nvoquser"] = [Entry("s1", "original", "x ray", "replacement", "X-ray")];
        }

        public string NewId(string prefix) => prefix + Interlocked.Increment(ref nextId);

        private static JsonObject Entry(string id, string k1, string v1, string k2, string v2) => new() { [k1] = v1, [k2] = v2, ["id"] = id };

        private void AddOrg(string id, string name, string level, string parent) =>
            Orgs[id] = new JsonObject { ["id"] = id, ["identifier"] = id, ["name"] = name, ["level"] = level, ["enabled"] = true, ["parentId"] = parent };

        public JsonObject AddAccount(JsonObject a, string password, string dictationOrg)
        {
            string user = (string)a["username"];
            a["uuid"] ??= Guid.NewGuid().ToString();
            a["id"] ??= NewId("a");
            a["user_id"] ??= a["id"]!.DeepClone();
            a["enabled"] ??= true;
            a["level"] ??= "account";
            a["name"] ??= user;
            a["diagnosticMode"] ??= "false";
            a["diagnosticModeEndtimeMillis"] ??= "0";
            a["user_roles"] ??= new JsonObject { ["dictation"] = dictationOrg, ["customeradmin"] = "", ["matching"] = "" };
            a.Remove("password");
            Accounts[user] = a;
            Passwords[user] = password ?? "";
            return a;
        }

        // The user name of a valid "Authorization: Basic base64(user:password)" header, else null.
        public string Authenticate(string header)
        {
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
            string pair;
            try { pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim())); } catch (FormatException) { return null; }
            int i = pair.IndexOf(':');
            return i > 0 && Check(pair[..i], pair[(i + 1)..]) ? pair[..i] : null;
        }

        public bool Check(string user, string password)
        {
            lock (Lock) return user != null && Passwords.TryGetValue(user, out var p) && p == password && Accounts[user]["enabled"]?.GetValue<bool>() != false;
        }

        // The organisation as GetOrganizationIdByAccount reads it (parent.enabled is a string there).
        public JsonObject OrgAsAdmin(string id)
        {
            var o = Orgs[id];
            var r = new JsonObject { ["id"] = id, ["name"] = o["name"]?.DeepClone(), ["level"] = o["level"]?.DeepClone(), ["enabled"] = o["enabled"]?.DeepClone() };
            if ((string)o["parentId"] is string pid && Orgs.TryGetValue(pid, out var p))
                r["parent"] = new JsonObject { ["identifier"] = pid, ["level"] = p["level"]?.DeepClone(), ["name"] = p["name"]?.DeepClone(), ["id"] = pid, ["enabled"] = p["enabled"]!.ToString().ToLowerInvariant() };
            return r;
        }

        // The organisation tree as getOrganizations reads it.
        public JsonObject OrgTree(string id)
        {
            var o = Orgs[id];
            var children = new JsonArray(Orgs.Values.Where(c => (string)c["parentId"] == id).Select(c => (JsonNode)OrgTree((string)c["id"])).ToArray());
            var plans = new JsonArray(Plans.GetValueOrDefault(id, []).Select(p => p.DeepClone()).ToArray());
            return new JsonObject { ["name"] = o["name"]?.DeepClone(), ["level"] = o["level"]?.DeepClone(), ["enabled"] = o["enabled"]?.DeepClone(), ["identifier"] = id, ["children"] = children, ["plans"] = plans };
        }

        // Owners whose vocabulary and substitutions apply to a user's dictation: the account, then its organisation and that one's parents.
        public List<string> Owners(string user)
        {
            var owners = new List<string> { "account:" + user };
            string org = (string)Accounts[user]["user_roles"]?["dictation"];
            while (org != null && Orgs.TryGetValue(org, out var o)) { owners.Add("org:" + org); org = (string)o["parentId"]; }
            return owners;
        }

        // Applies a {vocabs|substitutions, updated_..., deleted_...} body to a list; returns an error text or null.
        public string Change(List<JsonObject> list, JsonObject body, string addKey, string updKey, string delKey, string required)
        {
            if (body == null || (body[addKey] == null && body[updKey] == null && body[delKey] == null)) return "Request has no " + addKey + ", " + updKey + " or " + delKey;
            foreach (var n in body[addKey]?.AsArray() ?? [])
            {
                var e = n.AsObject().DeepClone().AsObject();
                if (string.IsNullOrWhiteSpace((string)e[required])) return required + " is required";
                e["id"] = NewId(addKey[0].ToString());
                list.Add(e);
            }
            foreach (var n in body[updKey]?.AsArray() ?? [])
            {
                int i = list.FindIndex(x => (string)x["id"] == (string)n["id"]);
                if (i < 0) return "No entry with id " + (string)n["id"];
                if (string.IsNullOrWhiteSpace((string)n[required])) return required + " is required";
                list[i] = n.AsObject().DeepClone().AsObject();
            }
            foreach (var n in body[delKey]?.AsArray() ?? [])
            {
                if (list.RemoveAll(x => (string)x["id"] == n?.ToString()) == 0) return "No entry with id " + n;
            }
            return null;
        }
    }
}
