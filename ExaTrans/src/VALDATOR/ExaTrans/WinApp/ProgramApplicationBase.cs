using System.Linq;
using Microsoft.VisualBasic.ApplicationServices;

namespace VALDATOR.ExaTrans.WinApp
{
    /// <summary>
    /// Runs ExaTrans as a single instance. The first launch opens the editor on the URL in its
    /// first argument; a later launch hands its URL to the open editor and exits.
    /// </summary>
    public class ProgramApplicationBase : WindowsFormsApplicationBase
    {
        public ProgramApplicationBase()
        {
            // Runs during Program's static initialisation, before Program.Logger exists, so it
            // must not log.
            IsSingleInstance = true;
            EnableVisualStyles = true;
            ShutdownStyle = ShutdownMode.AfterMainFormCloses;
        }

        protected override void OnCreateMainForm()
        {
            // rawUrl is read by ExaTx_Load, so it is set before the form loads.
            MainForm = new ExaTx { rawUrl = CommandLineArgs.FirstOrDefault() ?? string.Empty };
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            eventArgs.BringToForeground = true;
            if (eventArgs.CommandLine.Count > 0 && MainForm is ExaTx exaTx)
            {
                exaTx.LoadUrl(eventArgs.CommandLine[0]);
            }
        }
    }
}
