using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using FDLink;
using Xunit;

namespace ExaTrans.Tests.FDLink
{
    public class TextControlServerTests
    {
        // Idle time and the sweep are private: the sweep runs from a 60 s timer and drops sessions idle for 60 min.
        internal static void MakeIdle(ITextControl tc, int minutes)
        {
            typeof(TextControl).GetField("_lastActivityTime", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(tc, DateTime.Now.AddMinutes(-minutes));
        }

        private static void Sweep(TextControlServer server)
        {
            typeof(TextControlServer).GetMethod("UnregisterInactiveTextControls", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(server, new object[] { null });
        }

        [Fact]
        public void RegisterFindSweepAndDispose()
        {
            var server = new TextControlServer();
            ITextControl a = server.RegisterTextControl("note");
            ITextControl b = server.RegisterTextControl("note");
            ITextControl c = server.RegisterTextControl("note");
            string idA = a.GetSessionId(), idB = b.GetSessionId(), idC = c.GetSessionId();

            // name + counter, counting up from one registration to the next
            Assert.Matches("^note[0-9]+$", idA);
            Assert.Equal(int.Parse(idA.Substring(4)) + 1, int.Parse(idB.Substring(4)));
            Assert.True(server.IsTextControlRegistered(idA));
            Assert.Same(b, server.GetTextControl(idB));
            Assert.Null(server.GetTextControl("note-unknown"));
            Assert.False(server.IsTextControlRegistered("note-unknown"));

            // a and b idle for over an hour, c just used: one sweep drops at most one of them
            MakeIdle(a, 61);
            MakeIdle(b, 61);
            MakeIdle(c, 59);
            Sweep(server);
            Assert.Equal(1, new[] { idA, idB }.Count(id => !server.IsTextControlRegistered(id)));
            Sweep(server);
            Assert.False(server.IsTextControlRegistered(idA));
            Assert.False(server.IsTextControlRegistered(idB));
            Assert.Same(c, server.GetTextControl(idC));

            // unregistering from the running object table; a second Dispose has nothing left to revoke
            server.Dispose();
            server.Dispose();
        }

        [Fact]
        public void DisposeWhileTheSweepReArmsTheTimer()
        {
            // a client disposes the server while the timer's sweep runs on another thread; a throw there ends the process
            var method = typeof(TextControlServer).GetMethod("UnregisterInactiveTextControls", BindingFlags.NonPublic | BindingFlags.Instance);
            Action<object> pending = null;
            Exception thrown = null;
            bool done = false;
            var timerThread = new Thread(() =>
            {
                while (!Volatile.Read(ref done))
                {
                    var sweep = Volatile.Read(ref pending);
                    if (sweep == null)
                        continue;
                    try { sweep(null); } catch (Exception ex) { thrown = ex; }
                    Volatile.Write(ref pending, null);
                }
            });
            timerThread.Start();
            var rnd = new Random(1);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < 20000 && watch.ElapsedMilliseconds < 1500 && thrown == null; i++)
            {
                var server = new TextControlServer();
                Volatile.Write(ref pending, (Action<object>)Delegate.CreateDelegate(typeof(Action<object>), server, method));
                Thread.SpinWait(rnd.Next(50));
                server.Dispose();
                while (Volatile.Read(ref pending) != null) { }
            }
            Volatile.Write(ref done, true);
            timerThread.Join();
            Assert.Null(thrown);
        }
    }
}
