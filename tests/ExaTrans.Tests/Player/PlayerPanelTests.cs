/*
 * Runs the editor form against a local websocket server that stands in the dictation player's
 * place, records every text message the panel sends and can reply. Opening the form on study 1001
 * must first send DICT OPEN. After that, the buttons and a track bar scroll must send the matching
 * DICT commands, and status replies must move the timer, the track bar and the play button. A
 * reply for another study id resets the panel and closes the socket. Peer keeps its state in
 * statics because the server creates the behavior itself; tests in the Editor collection run one
 * at a time, so that shared state is not contended.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using ExaTrans.Tests.Editor;
using VALDATOR.ExaTrans.WinApp;
using WebSocketSharp.Server;
using Xunit;

namespace ExaTrans.Tests.PlayerPanel
{
    /// <summary>
    /// The editor's player panel against the test's own websocket peer in the dictation player's place.
    /// </summary>
    [Collection("Editor")]
    public class PlayerPanelTests : IClassFixture<ExaServerFixture>, IDisposable
    {
        /// <summary>
        /// The server creates a new Peer for each connection, so the latest one is published in
        /// Current and messages go to one shared queue; OnOpen clears Closed so that a close from
        /// an earlier connection does not carry over.
        /// </summary>
        public class Peer : WebSocketBehavior
        {
            public static readonly BlockingCollection<string> Received = new BlockingCollection<string>();
            public static Peer Current;
            public static bool Closed;

            protected override void OnOpen() { Current = this; Closed = false; }
            protected override void OnMessage(WebSocketSharp.MessageEventArgs e) => Received.Add(e.Data);
            protected override void OnClose(WebSocketSharp.CloseEventArgs e) => Closed = true;
            public void Reply(string json) => Send(json);
        }

        private readonly ExaServerFixture exa;
        private readonly WebSocketServer player;

        public PlayerPanelTests(ExaServerFixture exa)
        {
            this.exa = exa;
            // Each test instance gets its own free port and server, and the queue is drained so
            // that a command left over from an earlier test is not taken as this test's.
            int port = ExaServerFixture.FreePort();
            player = new WebSocketServer($"ws://127.0.0.1:{port}");
            player.AddWebSocketService<Peer>("/ws");
            player.Start();
            while (Peer.Received.TryTake(out _)) { }
            // The setting DictationPlayerUrl, read once into Options, pointed at this peer.
            typeof(ExaTx).Assembly.GetType("VALDATOR.ExaTrans.WinApp.Common.Options").GetField("DictationPlayerUrl")
                .SetValue(null, $"ws://127.0.0.1:{port}/ws");
        }

        public void Dispose() => player.Stop();

        /// <summary>
        /// Reads a private control field of the form by name, so renaming that field breaks these
        /// tests at run time rather than at compile time.
        /// </summary>
        private static T Control<T>(ExaTx form, string name) =>
            (T)typeof(ExaTx).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// Pumps Windows messages between polls so that work posted to the form can run while
        /// waiting; it gives up after 10000 ms and returns whether done ever became true.
        /// </summary>
        private static bool Until(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            bool ok;
            while (!(ok = done()) && watch.ElapsedMilliseconds < 10000)
                Application.DoEvents();
            return ok;
        }

        private static string Next()
        {
            string text = null;
            // The lambda assigns text through TryTake, so the command taken on the successful poll
            // is the value returned.
            Assert.True(Until(() => Peer.Received.TryTake(out text)), "the player got no command");
            return text;
        }

        private ExaTx Open()
        {
            var form = new ExaTx { rawUrl = exa.LaunchUrl(1001, 501, 801, "DRFT") };
            form.Show();
            Assert.True(Control<Panel>(form, "pnlPlayer").Visible);
            // Opening must send DICT OPEN before anything else; the rest of the line comes from
            // the launch values and the fixture's port, so changing either changes this expected
            // text.
            Assert.Equal($"DICT OPEN 1001 base-7e61b0a3 http://127.0.0.1:{exa.Port}/dictation?study_id=1001&addendum_no=0 0 0 0", Next());
            return form;
        }

        [Fact]
        public void PanelButtonsAndTrackBarSendThePlayerCommands()
        {
            using (var form = Open())
            {
                var play = Control<Button>(form, "btnPlay");
                play.PerformClick();
                Assert.Equal("DICT PLAY 1001 base-7e61b0a3", Next());
                // The play button toggles: a second click sends STOP rather than a pause command
                // and sets the label back to Play.
                Assert.Equal("Pause", play.Text);
                play.PerformClick();
                Assert.Equal("DICT STOP 1001 base-7e61b0a3", Next());
                Assert.Equal("Play", play.Text);
                Control<Button>(form, "btnForward").PerformClick();
                Assert.Equal("DICT FFWD 1001 base-7e61b0a3", Next());
                Control<Button>(form, "btnRewind").PerformClick();
                Assert.Equal("DICT RWND 1001 base-7e61b0a3", Next());
                Control<Button>(form, "btnStop").PerformClick();
                Assert.Equal("DICT STOP 1001 base-7e61b0a3", Next());

                var track = Control<TrackBar>(form, "trackBar1");
                track.Maximum = 30000;
                track.Value = 12000;
                // Setting Value alone sends nothing, so the protected OnScroll is invoked to raise
                // Scroll as a drag would; the command then carries the current Value, 12000.
                typeof(TrackBar).GetMethod("OnScroll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(track, new object[] { EventArgs.Empty });
                Assert.Equal("DICT SEEK 1001 base-7e61b0a3 12000", Next());
                form.Close();
            }
        }

        [Fact]
        public void PlayerMessagesMoveThePanelAndOneForAnotherStudyResetsItAndClosesTheSocket()
        {
            using (var form = Open())
            {
                var play = Control<Button>(form, "btnPlay");
                var timer = Control<Label>(form, "lblPlayerTimer");
                var track = Control<TrackBar>(form, "trackBar1");
                play.PerformClick();
                Next();

                // Position and total are in milliseconds: 65430 becomes 1:5:43 (1 minute, 5
                // seconds, 43 hundredths), total becomes Maximum and position becomes Value.
                Peer.Current.Reply("{\"status\":\"PLAYING\",\"id\":\"1001\",\"position\":65430,\"total\":90000}");
                Assert.True(Until(() => timer.Text == "1:5:43"));
                Assert.Equal(90000, track.Maximum);
                Assert.Equal(65430, track.Value);
                Assert.Equal("Pause", play.Text);

                Peer.Current.Reply("{\"status\":\"STOPPED\",\"id\":\"1001\",\"position\":90000,\"total\":90000}");
                Assert.True(Until(() => play.Text == "Play"));
                Assert.Equal("1:30:0", timer.Text);

                // Play is disabled first so the test can see the reset enable it again; the
                // reply's id 1002 differs from the open study 1001, so the timer returns to
                // 00:00:00 and the socket is closed.
                play.Enabled = false;
                Peer.Current.Reply("{\"status\":\"PLAYING\",\"id\":\"1002\",\"position\":500,\"total\":90000}");
                Assert.True(Until(() => timer.Text == "00:00:00" && Peer.Closed));
                Assert.True(play.Enabled);
                form.Close();
            }
        }

        /// <summary>
        /// Minutes, seconds and hundredths are unpadded: 125430 ms gives "2:5:43", and 59999 ms
        /// gives "0:59:99" with the last millisecond cut off; zero and negative values give the
        /// padded "00:00:00".
        /// </summary>
        [Theory]
        [InlineData(125430, "2:5:43")]
        [InlineData(59999, "0:59:99")]
        [InlineData(0, "00:00:00")]
        [InlineData(-5, "00:00:00")]
        public void GetTimeStringGivesMinutesSecondsHundredthsUnpadded(int ms, string expected)
        {
            using (var form = new ExaTx())
            {
                var getTimeString = typeof(ExaTx).GetMethod("GetTimeString", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(expected, getTimeString.Invoke(form, new object[] { ms }));
            }
        }
    }
}
