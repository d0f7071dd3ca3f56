/*
 * Checks how FDLink's Application fails when no Fluency Direct client exists. Start throws
 * FileNotFoundException at once, while Connect polls for about three seconds and returns null.
 * Both outcomes are written to the log4net repository of the FDLink assembly, which the test
 * captures in memory.
 */
using System.Diagnostics;
using System.IO;
using log4net.Appender;
using log4net.Config;
using Xunit;
using FdApplication = FDLink.Application;

namespace ExaTrans.Tests.FDLink
{
    public class ApplicationTests
    {
        // No running-object table and no Fluency Direct install here.
        [Fact]
        public void StartAndConnectFailTheirOwnWayWithoutAClient()
        {
            var log = new MemoryAppender();
            // Configuring the library's own repository, not the default one, routes its log lines
            // into the memory appender that is read at the end.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(FdApplication).Assembly), log);
            var fd = new FdApplication { HideUIOnStartup = true };
            Assert.False(fd.IsRunning());

            var watch = Stopwatch.StartNew();
            Assert.Throws<FileNotFoundException>(() => fd.Start());
            // The missing executable is reported within 2000 ms, with no waiting.
            Assert.True(watch.ElapsedMilliseconds < 2000);

            watch.Restart();
            Assert.Null(fd.Connect());
            // unregistered: six polls of 500 ms, then it gives up
            Assert.InRange(watch.ElapsedMilliseconds, 3000, 5000);

            // RenderedMessage gives each event's final text, which is compared as whole strings.
            var messages = System.Array.ConvertAll(log.GetEvents(), e => e.RenderedMessage);
            Assert.Contains("Could not find Fluency Direct executable", messages);
            Assert.Contains("FD server registered=False available=False totalWaitTime=3000ms", messages);
        }
    }
}
