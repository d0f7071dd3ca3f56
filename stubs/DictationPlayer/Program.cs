// Stands in for exa_dictation.exe, the local dictation player: a websocket at /ws taking DICT OPEN/PLAY/STOP/PAUSE/FFWD/RWND/SEEK and answering PlayerResponse JSON.
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

var app = WebApplication.Create(args);
app.UseWebSockets();
app.Map("/ws", async ctx =>
{
    if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
    using var ws = await ctx.WebSockets.AcceptWebSocketAsync();
    await new Player(ws, app.Logger).Run(ctx.RequestAborted);
});
app.Run();

class Player(WebSocket ws, ILogger logger)
{
    // Length used when the opened dictation's audio cannot be fetched or is not a WAV file.
    private static readonly int DefaultTotal = int.TryParse(Environment.GetEnvironmentVariable("PLAYER_DEFAULT_MS"), out int ms) ? ms : 30000;
    private const int Skip = 5000, Tick = 250;
    private static readonly HttpClient http = new(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true }) { Timeout = TimeSpan.FromSeconds(5) };
    private readonly SemaphoreSlim sending = new(1, 1);
    private readonly object state = new();
    private string id = "", status = "EMPTY";
    private double position;
    private int total;
    private DateTime last;

    public async Task Run(CancellationToken ct)
    {
        using var stop = CancellationTokenSource.CreateLinkedTokenSource(ct);
        var ticker = Ticker(stop.Token);
        var buffer = new byte[8192];
        var message = new MemoryStream();
        try
        {
            while (ws.State == WebSocketState.Open)
            {
                var r = await ws.ReceiveAsync(buffer, ct);
                if (r.MessageType == WebSocketMessageType.Close) break;
                message.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                string text = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                await Command(text.Trim());
            }
            if (ws.State == WebSocketState.CloseReceived)
                await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
        }
        catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
        {
            logger.LogInformation("Player socket ended: {Message}", ex.Message);
        }
        stop.Cancel();
        await ticker;
    }

    // "DICT OPEN {study} {session} {audio url} 0 0 0 0", "DICT PLAY|STOP|FFWD|RWND {study} {session}", "DICT SEEK {study} {session} {ms}", "DICT PAUSE".
    private async Task Command(string text)
    {
        logger.LogInformation("Player command {Command}", text);
        var p = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length < 2 || p[0] != "DICT") { await Send(Response("EMPTY", "")); return; }
        if (p[1] == "OPEN" && p.Length >= 4)
        {
            int length = await Length(p.Length > 4 ? p[4] : "");
            lock (state) { id = p[2]; total = length; position = 0; status = "STOPPED"; }
        }
        else lock (state)
        {
            if (id == "") { status = "EMPTY"; }
            else switch (p[1])
            {
                case "PLAY": if (position >= total) position = 0; status = total > 0 ? "PLAYING" : "STOPPED"; last = DateTime.UtcNow; break;
                case "STOP": status = "STOPPED"; break;
                case "PAUSE": if (status == "PLAYING") status = "PAUSED"; break;
                case "FFWD": position = Math.Min(total, position + Skip); break;
                case "RWND": position = Math.Max(0, position - Skip); break;
                case "SEEK" when p.Length >= 5 && int.TryParse(p[4], out int to): position = Math.Clamp(to, 0, total); break;
                default: logger.LogWarning("Unknown player command {Command}", text); break;
            }
            if (status == "PLAYING" && position >= total) status = "STOPPED";
        }
        await Send(Snapshot());
    }

    // Playing advances the position in real time and reports it every 250 ms; at the end it stops there.
    private async Task Ticker(CancellationToken ct)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromMilliseconds(Tick));
        try
        {
            while (await timer.WaitForNextTickAsync(ct))
            {
                var now = DateTime.UtcNow;
                bool playing;
                lock (state)
                {
                    playing = status == "PLAYING";
                    if (playing)
                    {
                        position = Math.Min(total, position + (now - last).TotalMilliseconds);
                        if (position >= total) status = "STOPPED";
                        last = now;
                    }
                }
                if (playing) await Send(Snapshot());
            }
        }
        catch (OperationCanceledException) { }
    }

    // Milliseconds of the WAV file at the url, else the default length.
    private async Task<int> Length(string url)
    {
        try
        {
            var b = await http.GetByteArrayAsync(url);
            if (b.Length >= 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
            {
                int byteRate = 0;
                for (int i = 12; i + 8 <= b.Length;)
                {
                    string chunk = Encoding.ASCII.GetString(b, i, 4);
                    int size = BitConverter.ToInt32(b, i + 4);
                    if (chunk == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
                    if (chunk == "data" && byteRate > 0) return (int)(Math.Min(size, b.Length - i - 8) * 1000L / byteRate);
                    i += 8 + size + (size & 1);
                }
            }
            logger.LogInformation("Audio at {Url} is not a WAV file; using {Total} ms", url, DefaultTotal);
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException)
        {
            logger.LogInformation("Audio at {Url} unavailable ({Message}); using {Total} ms", url, ex.Message, DefaultTotal);
        }
        return DefaultTotal;
    }

    private string Snapshot() { lock (state) return Response(status, id); }

    private string Response(string s, string study) => JsonSerializer.Serialize(new
    {
        status = s, id = study, position = study == "" ? 0 : (int)position, total = study == "" ? 0 : total, enabled = study == "" ? 0 : 1, canrecord = 0, dirty = 0, playspeed = 100, monkeychatter = 0
    });

    private async Task Send(string json)
    {
        await sending.WaitAsync();
        try
        {
            if (ws.State == WebSocketState.Open)
                await ws.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        finally { sending.Release(); }
    }
}
