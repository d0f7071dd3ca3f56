/*
 * Exposes a COM object that other processes can reach once the constructor registers it as an
 * active object. A client calls Connect with its process id, which starts a two-second timer that
 * polls whether that process is still running. When the process has exited, UserUpdated is raised
 * with an empty string, just as Logoff raises it. Logon and Logoff raise the event through Invoke
 * on the hidden control, so handlers run on the thread that created this object. Dispose, and the
 * finalizer through it, revokes the registration.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using MModal.Common.WindowsApi;

namespace FDLink
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ProgId("FDLink.SSOService")]
	[Guid("31F5CA9F-908A-4b09-8C9F-AEA7F174D066")]
	[ComSourceInterfaces(typeof(ISsoServiceEvents))]

	public class SSOService : ISSOService
	{

		public delegate void UserUpdatedEventHandler(string UserID);
		public event UserUpdatedEventHandler UserUpdated;

		protected static ILog log = LogManager.GetLogger(typeof(SSOService));

        /// <summary>
        /// GetExitCodeProcess reports this exit code while the process has not yet exited.
        /// </summary>
        private const uint StillActive = 259;

        private Control mainThread = new Control();

        private uint clientPid;
        private Timer timer = new Timer();

        public SSOService()
        {
            // Reading Handle forces the control's window handle to be created, and Invoke throws
            // without one.
            var forceCreation_WhichCreatesHandle = mainThread.Handle;
            RegisterActiveObject();
            timer.Interval = 2 * 1000;
            timer.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // No client is being watched, so polling stops.
            if (clientPid == 0)
            {
                timer.Stop();
                return;
            }

            var processNowClosed = false;
            var hProcess = Kernel32.OpenProcess(Kernel32.ProcessAccessFlags.QueryInformation, false, clientPid);
            // A process that cannot be opened is treated as exited.
            if (hProcess == IntPtr.Zero || hProcess.ToInt64() == -1)
            {
                processNowClosed = true;
            }
            else
            {
                uint exitCode;
                if (Kernel32.GetExitCodeProcess(hProcess, out exitCode))
                {
                    if (exitCode != StillActive)
                        processNowClosed = true;
                }
                else
                {
                    processNowClosed = true;
                }
                // The handle is released on both the success and failure paths.
                Kernel32.CloseHandle(hProcess);
            }
            
            if (processNowClosed)
            {
                // Clearing the pid makes any later tick stop the timer.
                clientPid = 0;
                timer.Stop();
                if (UserUpdated != null)
                    UserUpdated("");
            }
        }

        public void Dispose()
        {
            // The id goes back to 0 after a revoke, so a second call, such as from the finalizer,
            // does nothing.
            if (_activeObjectId > 0)
                RevokeActiveObject();
        }

        ~SSOService()
        {
            Dispose();
        }

		public void Connect(uint pid)
		{
            clientPid = pid;
            // The timer is started through Invoke, so its ticks are raised on the control's
            // thread.
            mainThread.Invoke(new MethodInvoker(() =>
            {
                timer.Start();
            }));
		}
		public void Logon(string newUser)
		{
            mainThread.Invoke(new MethodInvoker(() =>
            {
                if (UserUpdated != null)
                    UserUpdated(newUser);
            }));
		}
		public void Logoff()
		{
            mainThread.Invoke(new MethodInvoker(() =>
            {
                if(UserUpdated != null)
				UserUpdated("");
			}));
		}

		#region Register And Unregister this class's s active object

        private int _activeObjectId;
        
        /// <summary>
        /// To make use of this object by other processes
        /// </summary>
        private void RegisterActiveObject()
        {
            try
            {
                _activeObjectId = Oleaut32.RegisterActiveObject(this);
                log.Info("SSOService::RegisterActiveObject id=" + _activeObjectId);
            }
            catch (Exception ex)
            {
                log.Error("SSOService::RegisterActiveObject exception", ex);
                // Rethrowing makes the constructor fail rather than leave an unregistered object.
                throw;
            }
        }

        /// <summary>
        /// unregister the active object
        /// </summary>
        private void RevokeActiveObject()
        {
            try
            {
                Oleaut32.RevokeActiveObject(_activeObjectId);
                log.Info("SSOService::RevokeActiveObject id=" + _activeObjectId);
                _activeObjectId = 0;
            }
            catch (Exception ex)
            {
                log.Error("SSOService::RevokeActiveObject exception", ex);
                throw;
            }
        }

		#endregion

	}
}
