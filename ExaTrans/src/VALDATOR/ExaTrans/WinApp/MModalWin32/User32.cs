/*
 * Declares the native calls for making a message-only window. A caller fills WNDCLASS with a
 * WndProc delegate and a class name and registers it with RegisterClassW. It then passes that
 * class name, with HWND_MESSAGE as the parent, to CreateWindowExW. Messages the procedure does not
 * handle go to DefWindowProcW.
 */
using System;
using System.Runtime.InteropServices;

namespace VALDATOR.ExaTrans.WinApp.MModalWin32
{
    /// <summary>
    /// The user32 calls that make the message-only window Fluency Direct talks to.
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// The delegate is marshalled to a native function pointer, so the caller must keep the
        /// instance reachable for as long as the window exists.
        /// </summary>
        public delegate IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Parent handle that makes a window message-only.
        /// </summary>
        public static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        /// <summary>
        /// Unicode charset marshals both strings as UTF-16, matching the W entry points. Field
        /// order must match the native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WNDCLASS
        {
            public uint style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            public string lpszMenuName;
            public string lpszClassName;
        }

        /// <summary>
        /// Returns the class atom, or zero on failure. In that case Marshal.GetLastWin32Error gives
        /// the reason because SetLastError is set.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern ushort RegisterClassW(ref WNDCLASS wndClass);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateWindowExW(uint exStyle, string className, string windowName, uint style,
            int x, int y, int width, int height, IntPtr parent, IntPtr menu, IntPtr instance, IntPtr param);

        [DllImport("user32.dll")]
        public static extern IntPtr DefWindowProcW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
