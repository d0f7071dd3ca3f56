/*
 * Launches, finds and connects to an external application for COM clients. Start asks any running
 * instance to exit through Connect and ApplicationServer.Exit. It then locates the launcher
 * through GetFluencyLauncherFileName, trying a default install path first and then the directory
 * of the registered COM class's CodeBase. It runs the launcher with arguments built from
 * HideUIOnStartup and DisableAutoLogin and finishes with Connect. Connect polls the running object
 * table until the server reports Available or a timeout passes, and wraps the result in an
 * ApplicationServer.
 */
using log4net;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

namespace FDLink
{
    /// <summary>
    /// ClassInterface None means COM clients see only the implemented interfaces.
    /// StandardOleMarshalObject routes calls from other apartments through the standard OLE
    /// marshaler instead of free-threaded marshaling.
    /// </summary>
    [ProgIdAttribute("FDLink.Application")]
    [Guid("F3F656CF-87BB-4B13-87BD-5B33151FF4BD")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Application : StandardOleMarshalObject, IApplication, IObjectSafety
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Application));
        /// <summary>
        /// Process name without the .exe extension, as Process.GetProcessesByName expects.
        /// </summary>
        private const string FdProcName = "FluencyDirect";

        /// <summary>
        /// Read only by Start when building the launcher arguments, so it must be set before Start
        /// is called.
        /// </summary>
        public bool HideUIOnStartup { get; set; }

        public bool DisableAutoLogin { get; set; }

        public IApplicationServer Start()
        {
            // If Connect finds no available server within its timeout it returns null, the running
            // instance is not asked to exit, and Start continues to the launch.
            if (this.IsRunning())
            {
                _log.InfoFormat("Closing an already running FD...");

                var conn = this.Connect();
                if (conn != null)
                {
                    conn.Exit();
                }
            }

            string launcher = this.GetFluencyLauncherFileName();

            // GetFluencyLauncherFileName returns an empty string, never null, when both lookups
            // fail or throw.
            if (string.IsNullOrEmpty(launcher))
            {
                _log.Error("Could not find Fluency Direct executable");
                throw new FileNotFoundException("File not found", launcher);
            }

            string args = string.Empty;
            // Each flag is padded with spaces so the flags stay separated. With both set, the
            // arguments are " HideUIOnStartup  DisableAutoLogin ".
            args += this.HideUIOnStartup ? " HideUIOnStartup " : string.Empty;
            args += this.DisableAutoLogin ? " DisableAutoLogin " : string.Empty;

            _log.InfoFormat("args='{0}'", args);

            try
            {
                Process.Start(launcher, args);

                return this.Connect();
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("exception - {0}", ex);

                throw;
            }
        }

        public IApplicationServer Connect()
        {
            _log.InfoFormat("Connecting to FD from ProcessName='{0}' OSVersion='{1}'", 
                Process.GetCurrentProcess().ProcessName, Environment.OSVersion);

            ApplicationServer appServer = null;
            IApplicationServer comServer = null;
            bool registered = false;
            bool available = false;
            // Polling runs every 500 ms for up to 3000 ms while the server is not registered,
            // which is 6 polls. Once the server is seen registered but not Available, the limit
            // rises to 10000 ms, up to 20 polls. The sleep comes before the first poll, so even an
            // already available server costs 500 ms.
            int curWaitTime = 500;
            int totalWaitTime = 0;
            int classRegWaitMs = 3000; // should never take longer than this
            int finalAppAvailableWaitMs = 10000;
            int maxWaitTime = classRegWaitMs;
            do
            {
                Thread.Sleep(curWaitTime);
                totalWaitTime += curWaitTime;

                try
                {
                    // GetActiveObject looks up the ProgID in the running object table and throws
                    // when nothing is registered. The empty catch treats that, and any failure of
                    // GetApplicationState, as not ready yet.
                    comServer = Marshal.GetActiveObject("EvnoRexCaptureUILib.ApplicationServer") as IApplicationServer;
                    registered = (comServer != null);
                    available = registered ? (comServer.GetApplicationState() == ApplicationState.Available) : false;

                    if (registered && !available)
                    {
                        maxWaitTime = finalAppAvailableWaitMs;
                    }
                }
                catch { }

                _log.InfoFormat("FD server registered={0} available={1} totalWaitTime={2}ms", registered, available, totalWaitTime);

                if (registered)
                {
                    if (available)
                    {
                        break;
                    }
                }
            }
            while (totalWaitTime < maxWaitTime);

            // A server that registered but never reached Available is discarded, so callers get
            // null in both failure cases.
            if (!available)
            {
                comServer = null;
            }

            if (comServer != null)
            {
                appServer = new ApplicationServer(comServer);
                _log.Info("Connected to FD");
            }

            return appServer;
        }

        public bool IsRunning()
        {
            Process[] fdProcs = Process.GetProcessesByName(Application.FdProcName);

            if (fdProcs.Length > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the full launcher path or an empty string. Registry, file or path errors are
        /// logged and swallowed by the catch.
        /// </summary>
        private string GetFluencyLauncherFileName()
        {
            try
            {
                // Attempt 1: Check the default location
                string defaultPath = Path.Combine(
                    GetProgramFilesx86DirectoryPath(), @"WelreVan\WelreVan Fluency Direct\FluencyLauncher.exe");

                if (File.Exists(defaultPath))
                {
                    return defaultPath;
                }
                else
                {
                    _log.InfoFormat("Could not find an installed Fluency Direct at '{0}'", defaultPath);
                }

                // Attempt 2: Check where the COM class is registered (if at all)
                var clsidKey = GetApplicationServerClassKey();
                if (clsidKey == null)
                {
                    _log.InfoFormat("Could not find registry key for registered AMCUILibApplication class");
                    return string.Empty;
                }

                using (clsidKey)
                {
                    var inprocKey = clsidKey.OpenSubKey("InprocServer32", false);
                    if (inprocKey == null)
                    {
                        _log.InfoFormat("Could not find registry key for the registered AMCUILibApplication class' InprocServer32");
                        return string.Empty;
                    }

                    using (inprocKey)
                    {
                        var inprocKeyValue = inprocKey.GetValue("CodeBase");
                        if (inprocKeyValue == null)
                        {
                            _log.InfoFormat("Could not find value for the registered AMCUILibApplication class' CodeBase");
                            return string.Empty;
                        }

                        string inprocKeyValueStr = inprocKeyValue.ToString().ToLower();
                        string inprocDirPath = inprocKeyValueStr.Replace("file:///", string.Empty).Replace(@"/evnorexcaptureuilib.dll", string.Empty);
                        string assembledPath = Path.Combine(inprocDirPath, "FluencyLauncher.exe");

                        if (File.Exists(assembledPath))
                        {
                            return assembledPath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Failed to get Fluency Direct file name", ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the class key opened read-only, from the native view first and then the
        /// Wow6432Node view. The caller owns the key and must dispose it. Null means the class is
        /// registered in neither view.
        /// </summary>
        private Microsoft.Win32.RegistryKey GetApplicationServerClassKey()
        {
            // My computer
            RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\{C8556E96-B8AC-4102-99C1-EEC7F854C1AC}", false);
            if (clsidKey != null)
            {
                return clsidKey;
            }

            // 64-bit Windows
            clsidKey = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\CLSID\{C8556E96-B8AC-4102-99C1-EEC7F854C1AC}", false);
            if (clsidKey != null)
            {
                return clsidKey;
            }

            return null;
        }

        private string GetProgramFilesx86DirectoryPath()
        {
            // A 64-bit process, or a 32-bit process under WOW64 where PROCESSOR_ARCHITEW6432 is
            // set, runs on 64-bit Windows and uses ProgramFiles(x86). Otherwise ProgramFiles is
            // already the x86 folder.
            if ((8 == IntPtr.Size)
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
            {
                return Environment.GetEnvironmentVariable("ProgramFiles");
            }
        }


        #region IObjectSafety Members

        /// <summary>
        /// Each instance has its own helper, and both IObjectSafety members forward to it
        /// unchanged.
        /// </summary>
        private IObjectSafetyImpl _objectSafetyImpl = new IObjectSafetyImpl();

        long IObjectSafety.GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            return _objectSafetyImpl.GetInterfaceSafetyOptions(ref iid, out pdwSupportedOptions, out pdwEnabledOptions);
        }

        long IObjectSafety.SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            return _objectSafetyImpl.SetInterfaceSafetyOptions(ref iid, dwOptionSetMask, dwEnabledOptions);
        }

        #endregion
    }
}
