using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging;

namespace VALDATOR.ExaTrans.WinApp
{
    /// <summary>
    /// Appends log lines to one file per day, ExaTrans_yyyyMMdd.log, in the log folder. Safe to
    /// call from any thread.
    /// </summary>
    public class FileLogger : ILogger
    {
        private readonly object fileLock = new object();

        /// <summary>
        /// A relative folder is taken from the executable's folder; a null or empty one means
        /// "logs" there. The folder is created when missing.
        /// </summary>
        public FileLogger(string logFolder)
        {
            LogFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrWhiteSpace(logFolder) ? "logs" : logFolder);
            try
            {
                Directory.CreateDirectory(LogFolder);
            }
            catch (Exception)
            {
                // An unusable folder only costs the log lines; the program keeps running.
            }
        }

        public string LogFolder { get; }

        /// <summary>
        /// The lowest level written.
        /// </summary>
        public LogLevel LogLevel { get; set; } = LogLevel.Debug;

        public IDisposable BeginScope<TState>(TState state) => NullScope.Instance;

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && logLevel >= LogLevel;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;
            var line = new StringBuilder()
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"))
                .Append(" [").Append(logLevel).Append("] ")
                .Append('(').Append(System.Threading.Thread.CurrentThread.ManagedThreadId).Append(") ")
                .Append(formatter != null ? formatter(state, exception) : state?.ToString());
            if (exception != null)
                line.AppendLine().Append(exception);
            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(Path.Combine(LogFolder, "ExaTrans_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), line.AppendLine().ToString());
                }
            }
            catch (Exception)
            {
                // Logging never throws into the caller.
            }
        }

        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();

            public void Dispose()
            {
            }
        }
    }
}
