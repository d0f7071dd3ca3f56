// Stands in for one nVoq dictation job on the websocket: STARTDICTATION, binary PCM audio, BOUNDARYREQUEST, AUDIODONE; answers TEXT (STABLETEXT/HYPOTHESISTEXT).
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace NvoqServer
{
    public class Dictation(WebSocket ws, Store store, ILogger logger)
    {
        private static readonly Dictionary<string, string> Builtin = new() { ["period"] = ".", ["full stop"] = ".", ["comma"] = ",", ["question mark"] = "?", ["colon"] = ":" };
        private readonly MemoryStream audio = new();
        private readonly SemaphoreSlim recognizing = new(1, 1), sending = new(1, 1);
        private long done, hypothesisAt;
        private string user, jobId, lastHypothesis;
        private bool builtinSubstitutions, wantsHypothesis, wantsStable;

        public async Task Run(CancellationToken ct)
        {
            var buffer = new byte[64 * 1024];
            var message = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    var r = await ws.ReceiveAsync(buffer, ct);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    message.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    var data = message.ToArray();
                    message.SetLength(0);
                    if (r.MessageType == WebSocketMessageType.Binary)
                    {
                        // Audio may arrive before STARTDICTATION (the editor streams once the socket is open); it is kept.
                        lock (audio) audio.Write(data);
                        MaybeHypothesis();
                    }
                    else if (!await OnText(Encoding.UTF8.GetString(data))) break;
                }
                if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
                    await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "done", CancellationToken.None);
            }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
            {
                logger.LogInformation("Dictation socket ended: {Message}", ex.Message);
            }
        }

        // Returns false when the job is over and the socket is to be closed.
        private async Task<bool> OnText(string text)
        {
            JsonObject msg;
            try { msg = JsonNode.Parse(text)?.AsObject(); } catch (Exception ex) when (ex is JsonException or InvalidOperationException) { msg = null; }
            string method = (string)msg?["method"];
            var p = msg?["params"];
            logger.LogInformation("Dictation message {Method}", method);
            switch (method)
            {
                case "STARTDICTATION":
                    // A refused job is answered with an error and the socket is closed.
                    if (!store.Check((string)p?["id"], (string)p?["authorization"]))
                        return await Fail(method, "Unauthorized", "Invalid user name or password", false);
                    if ((string)p["audioFormat"]?["encoding"] != "pcm-16khz" || ((int?)p["audioFormat"]?["sampleRate"] ?? 16000) != 16000)
                        return await Fail(method, "UnsupportedAudioFormat", "Only pcm-16khz at 16000 Hz is accepted", false);
                    user = (string)p["id"];
                    jobId = Guid.NewGuid().ToString("N");
                    // Built-in substitutions (spoken punctuation) are on unless a request turns them off.
                    builtinSubstitutions = (bool?)p["builtinSubstitutions"] ?? true;
                    var subs = p["returnSubscriptions"]?.AsArray().Select(s => (string)s).ToList();
                    wantsStable = subs == null || subs.Contains("STABLETEXT");
                    wantsHypothesis = subs == null || subs.Contains("HYPOTHESISTEXT");
                    await Send(new JsonObject { ["apiVersion"] = "1.0", ["method"] = "STARTDICTATION", ["id"] = jobId });
                    MaybeHypothesis();
                    return true;
                case "BOUNDARYREQUEST":
                    if (user == null) return await Fail(method, "NotStarted", "STARTDICTATION has not been accepted", true);
                    builtinSubstitutions = (bool?)p?["builtinSubstitutions"] ?? builtinSubstitutions;
                    await Stable((double?)p?["requestedBoundaryTime"] ?? 0, false);
                    return true;
                case "AUDIODONE":
                    if (user == null) return await Fail(method, "NotStarted", "STARTDICTATION has not been accepted", false);
                    await Stable(0, true);
                    return false;
                default:
                    return await Fail(method ?? "", "UnknownMethod", "Unknown message: " + text, true);
            }
        }

        private async Task<bool> Fail(string method, string reason, string message, bool keepOpen)
        {
            await Send(new JsonObject { ["apiVersion"] = "1.0", ["method"] = method, ["error"] = new JsonObject { ["reason"] = reason, ["message"] = message } });
            return keepOpen;
        }

        private (byte[] Pcm, int Length, long Start) Pending()
        {
            lock (audio) return (audio.GetBuffer(), (int)(audio.Length - done), done);
        }

        // Each further second of unconfirmed audio gets a hypothesis of all of it, unless recognition is already running.
        private void MaybeHypothesis()
        {
            long length;
            lock (audio) length = audio.Length;
            if (user == null || !wantsHypothesis || length - Math.Max(done, hypothesisAt) < Recognizer.BytesPerSecond || !recognizing.Wait(0)) return;
            hypothesisAt = length;
            _ = Task.Run(async () =>
            {
                try
                {
                    var (pcm, len, start) = Pending();
                    var words = await Recognizer.Recognize(pcm[(int)start..((int)start + len)], len);
                    string raw = string.Join(" ", words.Select(w => w.Text));
                    if (raw != "" && raw != lastHypothesis)
                    {
                        lastHypothesis = raw;
                        await SendText("HYPOTHESISTEXT", raw, [], false);
                    }
                }
                catch (Exception ex) { logger.LogWarning(ex, "Hypothesis failed"); }
                finally { recognizing.Release(); }
            });
        }

        // Confirms the words up to the requested boundary (seconds from the job's start), or all of them when the audio is done.
        private async Task Stable(double boundary, bool final)
        {
            await recognizing.WaitAsync();
            try
            {
                var (pcm, len, start) = Pending();
                var words = await Recognizer.Recognize(pcm[(int)start..((int)start + len)], len);
                double startSec = start / (double)Recognizer.BytesPerSecond, length = len / (double)Recognizer.BytesPerSecond;
                // Words are confirmed up to a pause (0.2 s without a word) before the boundary and at least 0.3 s before the last audio received,
                // so a phrase still being spoken waits and is recognised whole.
                double cut = Math.Min(length - 0.3, boundary > 0 ? boundary - startSec : length);
                int k = final ? words.Count : 0;
                for (int i = 0; !final && i < words.Count && words[i].End <= cut; i++)
                    if ((i + 1 < words.Count ? words[i + 1].Start : length) - words[i].End >= 0.2) k = i + 1;
                var confirmed = words.Take(k).ToList();
                double upTo = confirmed.Count > 0 ? confirmed[^1].End : words.Count == 0 ? Math.Max(0, cut) : 0;
                lock (audio) done = final ? audio.Length : start + ((long)(upTo * Recognizer.BytesPerSecond) & ~1L);
                if (confirmed.Count == 0 && !final) return;
                var markers = new JsonArray();
                var text = new StringBuilder();
                foreach (var w in confirmed)
                {
                    if (text.Length > 0) text.Append(' ');
                    markers.Add(new JsonObject
                    {
                        ["audioStart"] = Math.Round((decimal)(startSec + w.Start), 3), ["audioLength"] = Math.Round((decimal)(w.End - w.Start), 3),
                        ["textStart"] = text.Length, ["textLength"] = w.Text.Length, ["text"] = w.Text
                    });
                    text.Append(w.Text);
                }
                lastHypothesis = null;
                if (wantsStable || final) await SendText("STABLETEXT", text.ToString(), markers, final);
            }
            finally { recognizing.Release(); }
        }

        // The account's and its organisations' vocabulary (soundsLike -> written) and substitutions, then the built-in punctuation words.
        private string Substitute(string text)
        {
            var pairs = new List<(string From, string To)>();
            lock (store.Lock)
            {
                foreach (var owner in store.Owners(user))
                {
                    pairs.AddRange(store.Vocabulary.GetValueOrDefault(owner, []).Select(v => ((string)v["soundsLike"], (string)v["written"])));
                    pairs.AddRange(store.Substitutions.GetValueOrDefault(owner, []).Select(v => ((string)v["original"], (string)v["replacement"])));
                }
            }
            foreach (var (from, to) in pairs.Where(x => !string.IsNullOrWhiteSpace(x.From)))
                text = Regex.Replace(text, @"\b" + Regex.Escape(from.Trim()) + @"\b", (to ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase);
            if (builtinSubstitutions)
                foreach (var (word, mark) in Builtin)
                    text = Regex.Replace(text, @"\s*\b" + word + @"\b", mark, RegexOptions.IgnoreCase);
            return text;
        }

        private Task SendText(string kind, string text, JsonArray markers, bool textDone) => Send(new JsonObject
        {
            ["apiVersion"] = "1.0", ["method"] = "TEXT", ["id"] = jobId,
            ["data"] = new JsonObject { ["kind"] = kind, ["id"] = jobId, ["updated"] = DateTime.UtcNow.ToString("o"), ["textDone"] = textDone, ["text"] = text, ["substitutedText"] = Substitute(text), ["markers"] = markers }
        });

        private async Task Send(JsonObject msg)
        {
            await sending.WaitAsync();
            try
            {
                if (ws.State == WebSocketState.Open)
                    await ws.SendAsync(Encoding.UTF8.GetBytes(msg.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally { sending.Release(); }
        }
    }
}
