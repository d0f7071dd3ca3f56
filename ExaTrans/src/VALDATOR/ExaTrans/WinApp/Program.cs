using System;
using System.ComponentModel.Design;
using System.Configuration;
using System.Diagnostics;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VALDATOR.ExaTrans.WinApp.Common;
using Microsoft.Extensions.Logging;
using Application = System.Windows.Forms.Application;

namespace VALDATOR.ExaTrans.WinApp;

public static class Program
{
    public static readonly ProgramApplicationBase ApplicationBase = new();

    /// <summary>
    /// Falls back to Debug when LogLevel is missing or not a valid LogLevel name, so an unset
    /// config logs the most detail.
    /// </summary>
    public static readonly ILogger Logger = new FileLogger(ConfigurationManager.AppSettings["LogFolder"])
    {
        LogLevel = Enum.TryParse(ConfigurationManager.AppSettings["LogLevel"], out LogLevel level)
            ? level
            : LogLevel.Debug
    };

    /// <summary>
    /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs, clipboard and
    /// COM controls.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
        // Handlers are attached before anything else runs so failures during RemoteCall.Init or
        // startup are still logged.
        Application.ThreadException += ApplicationOnThreadException;
        TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
        RemoteCall.Init();
        Application.EnableVisualStyles();

        try
        {
            // Only the first argument is logged, its nVoq password masked; an empty args array logs an empty string.
            Logger.LogInformation("App Start - {Args}", args.Length > 0 ? LaunchUrlForLog(args[0]) : string.Empty);

            ApplicationBase.Run(args);
        }
        catch (Exception e)
        {
            Logger.LogCritical(e, "Uncaught Exception {Message}", e.Message);
        }
        finally
        {
            // Runs on both normal exit and a caught failure, so every start has a matching
            // termination line.
            Logger.LogInformation("Program Terminated");
        }
    }

    /// <summary>
    /// A launch URL as it may be logged: its nVoq password masked.
    /// </summary>
    internal static string LaunchUrlForLog(string launchUrl) =>
        System.Text.RegularExpressions.Regex.Replace(launchUrl, "(nVoqPass=)[^&]*", "$1***");

    private static void ApplicationOnThreadException(object sender, ThreadExceptionEventArgs e)
    {
        Logger.LogCritical(e.Exception, "Unhandled Application exception");
    }

    private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        // ExceptionObject may not be an Exception, in which case null is logged.
        var ex = e.ExceptionObject as Exception;
        Logger.LogCritical(ex, "Unhandled AppDomain exception");
    }

    private static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
    {
        // Unobserved Task Exceptions - Tasks that result in an exception, but are never awaited - these might not be terminating, but still worth handling...
        Logger.LogCritical(e.Exception, "Unobserved Task exception");
        // Marks the exception handled so it is not escalated once it has been logged.
        e.SetObserved();
    }
}
