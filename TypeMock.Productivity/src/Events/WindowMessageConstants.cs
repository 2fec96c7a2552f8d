/*
 * Win32 constants used when watching and hooking windows: message ids for key, mouse button,
 * wheel, paint and redraw messages, plus hook type ids, a hook code and a window-procedure index.
 */
namespace TypeMock.Productivity.Events
{
    using System;

    public class WindowMessageConstants
    {
        public const Int32 WM_KEYDOWN = 0x100;
        public const Int32 WM_KEYUP = 0x101;

        public const Int32 WM_RBUTTONUP = 0x205;
        public const Int32 WM_MBUTTONUP = 0x208;
        public const Int32 WM_XBUTTONUP = 0x20C;

        public const Int32 WM_RBUTTONDOWN = 0x0204;
        public const Int32 WM_MBUTTONDOWN = 0x207;
        public const Int32 WM_XBUTTONDOWN = 0x20B;

        public const Int32 WM_PARENTNOTIFY = 0x210;
        public const Int32 WM_MOUSEWHEEL = 0x20a;

        /// <summary>
        /// Hook type ids for SetWindowsHookEx, not message ids.
        /// </summary>
        public const int WH_MOUSE = 7;
        public const int WH_KEYBOARD = 2;

        public const Int32 WM_PAINT = 0x000F;
        /// <summary>
        /// Index passed to GetWindowLong or SetWindowLong to reach the window procedure.
        /// </summary>
        public const int GWL_WNDPROC = (-4);
        public const Int32 WM_LBUTTONUP = 0x0202;
        public const Int32 WM_LBUTTONDOWN = 0x201;
        public const Int32 WM_MOUSEMOVE = 0x0200;

        public const Int32 HC_ACTION = 0;

        public const Int32 WM_SETREDRAW = 0x000B;
    }
}
