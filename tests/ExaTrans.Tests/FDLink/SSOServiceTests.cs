using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using FDLink;
using MModal.Common.WindowsApi;
using Xunit;
using WinForms = System.Windows.Forms;

namespace ExaTrans.Tests.FDLink
{
    public class SSOServiceTests
    {
        [Fact]
        public void LogonAndLogoffRaiseUserUpdated()
        {
            var sso = new SSOService();
            var users = new List<string>();
            sso.UserUpdated += u => users.Add(u);
            sso.Logon("drsmith");
            sso.Logoff();
            Assert.Equal(new[] { "drsmith", "" }, users);
            sso.Dispose();
        }

        [Fact]
        public void ConnectWatchesTheClientUntilItEnds()
        {
            var sso = new SSOService();
            var users = new List<string>();
            var watch = Stopwatch.StartNew();
            long endedAt = -1;
            sso.UserUpdated += u => { users.Add(u); endedAt = watch.ElapsedMilliseconds; };
            // the watched client is another program's process, not a child of this one
            var shell = Process.Start(new ProcessStartInfo("sh", "-c \"sleep 3 >/dev/null 2>&1 & echo $!\"") { RedirectStandardOutput = true, UseShellExecute = false });
            uint clientPid = uint.Parse(shell.StandardOutput.ReadLine());
            sso.Connect(clientPid);

            // the 2 s timer ticks on this thread's message loop: alive at the first tick, gone at the second
            while (users.Count == 0 && watch.ElapsedMilliseconds < 10000)
            {
                WinForms.Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.Equal(new[] { "" }, users);
            Assert.InRange(endedAt, 3000, 6000);

            // the watch has stopped: no further updates
            var stopAt = watch.ElapsedMilliseconds;
            while (watch.ElapsedMilliseconds < stopAt + 2500)
                WinForms.Application.DoEvents();
            Assert.Single(users);
            // each tick closed the process handle it opened
            var handles = (System.Collections.IDictionary)typeof(Kernel32).GetField("_processes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(0, handles.Count);
            sso.Dispose();
        }
    }
}
