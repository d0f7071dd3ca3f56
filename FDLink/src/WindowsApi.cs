using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace MModal.Common.WindowsApi
{
    /// <summary>
    /// Running object table calls of oleaut32. On Windows they go to the system table. Elsewhere
    /// (Mono on Linux) there is no oleaut32, so registrations are kept in a table of this process,
    /// with the same cookies and the same failure for an unknown cookie.
    /// </summary>
    public static class Oleaut32
    {
        private const uint ACTIVEOBJECT_STRONG = 0;
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private static readonly Dictionary<int, object> _activeObjects = new Dictionary<int, object>();
        private static int _lastCookie;

        [DllImport("oleaut32.dll", EntryPoint = "RegisterActiveObject")]
        private static extern int RegisterActiveObject([MarshalAs(UnmanagedType.IUnknown)] object punk, ref Guid rclsid, uint dwFlags, out int pdwRegister);

        [DllImport("oleaut32.dll", EntryPoint = "RevokeActiveObject")]
        private static extern int RevokeActiveObject(int dwRegister, IntPtr pvReserved);

        /// <summary>
        /// Registers obj under the CLSID of its class (its Guid attribute) and returns the cookie
        /// that RevokeActiveObject takes. A failed HRESULT is thrown as an exception.
        /// </summary>
        public static int RegisterActiveObject(object obj)
        {
            if (Kernel32.IsWindows)
            {
                Guid clsid = obj.GetType().GUID;
                int cookie;
                Marshal.ThrowExceptionForHR(RegisterActiveObject(obj, ref clsid, ACTIVEOBJECT_STRONG, out cookie));
                return cookie;
            }

            lock (_activeObjects)
            {
                _activeObjects[++_lastCookie] = obj;
                return _lastCookie;
            }
        }

        /// <summary>
        /// Ends the registration of the given cookie. Revoking a cookie that is not registered,
        /// for example a second time, throws.
        /// </summary>
        public static void RevokeActiveObject(int cookie)
        {
            if (Kernel32.IsWindows)
            {
                Marshal.ThrowExceptionForHR(RevokeActiveObject(cookie, IntPtr.Zero));
                return;
            }

            lock (_activeObjects)
            {
                if (!_activeObjects.Remove(cookie))
                    Marshal.ThrowExceptionForHR(E_INVALIDARG);
            }
        }
    }

    /// <summary>
    /// Process handle calls of kernel32. On Windows they go to the system. Elsewhere a handle
    /// stands for a System.Diagnostics.Process of this process, with the same results: no handle
    /// for a pid that does not exist, exit code 259 (STILL_ACTIVE) while the process runs.
    /// </summary>
    public static class Kernel32
    {
        [Flags]
        public enum ProcessAccessFlags : uint
        {
            QueryInformation = 0x00000400
        }

        private const uint STILL_ACTIVE = 259;

        internal static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        private static readonly Dictionary<long, Process> _processes = new Dictionary<long, Process>();
        private static long _lastHandle;

        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", SetLastError = true)]
        private static extern IntPtr OpenProcessNative(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        [DllImport("kernel32.dll", EntryPoint = "GetExitCodeProcess", SetLastError = true)]
        private static extern bool GetExitCodeProcessNative(IntPtr hProcess, out uint lpExitCode);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandleNative(IntPtr hObject);

        /// <summary>
        /// Returns a handle to the process, or IntPtr.Zero if it cannot be opened.
        /// </summary>
        public static IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, uint dwProcessId)
        {
            if (IsWindows)
                return OpenProcessNative(dwDesiredAccess, bInheritHandle, dwProcessId);

            Process process;
            try
            {
                process = Process.GetProcessById((int)dwProcessId);
            }
            catch (ArgumentException)
            {
                return IntPtr.Zero;
            }
            lock (_processes)
            {
                _processes[++_lastHandle] = process;
                return new IntPtr(_lastHandle);
            }
        }

        /// <summary>
        /// False for an unknown handle; otherwise the exit code, STILL_ACTIVE while running.
        /// </summary>
        public static bool GetExitCodeProcess(IntPtr hProcess, out uint lpExitCode)
        {
            if (IsWindows)
                return GetExitCodeProcessNative(hProcess, out lpExitCode);

            Process process;
            lock (_processes)
            {
                if (!_processes.TryGetValue(hProcess.ToInt64(), out process))
                {
                    lpExitCode = 0;
                    return false;
                }
            }
            // Mono sees the exit of its own child processes only, so for any other process the
            // system's process list decides.
            if (!process.HasExited && IsRunning(process.Id))
            {
                lpExitCode = STILL_ACTIVE;
                return true;
            }
            try
            {
                lpExitCode = (uint)process.ExitCode;
            }
            catch (InvalidOperationException)
            {
                // The exit code of a process that is not our child cannot be read here.
                lpExitCode = 0;
            }
            return true;
        }

        public static bool CloseHandle(IntPtr hObject)
        {
            if (IsWindows)
                return CloseHandleNative(hObject);

            Process process;
            lock (_processes)
            {
                if (!_processes.TryGetValue(hObject.ToInt64(), out process))
                    return false;
                _processes.Remove(hObject.ToInt64());
            }
            process.Dispose();
            return true;
        }

        private static bool IsRunning(int pid)
        {
            // An ended process stays listed as a zombie (state Z) until its parent reaps it, and
            // Mono may still hand out a Process for it, so the state is read from /proc.
            try
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                char state = stat[stat.LastIndexOf(')') + 2];
                return state != 'Z' && state != 'X';
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
