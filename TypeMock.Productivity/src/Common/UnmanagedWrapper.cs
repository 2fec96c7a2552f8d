using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TypeMock.Productivity.Common
{
    /// <summary>
    /// The user32 calls used to find, subclass and place windows of the IDE.
    /// </summary>
    internal static class UnmanagedWrapper
    {
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Returns the length of the name copied into lpClassName; zero means failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RedrawWindowFlags flags);

        /// <summary>
        /// Repaints the window and its children at once, e.g. where a pop-up covered them.
        /// </summary>
        public static void RedrawParentWindow(IntPtr handle)
        {
            RedrawWindow(handle, IntPtr.Zero, IntPtr.Zero,
                RedrawWindowFlags.RDW_INVALIDATE | RedrawWindowFlags.RDW_ERASE | RedrawWindowFlags.RDW_ALLCHILDREN | RedrawWindowFlags.RDW_UPDATENOW);
        }
    }
}
