/*
 * Declares the mouse hook callback and the plain structs it receives by reference: a point, window
 * handle, hit-test code and extra info, with mouse data added after them.
 */
using System;
using System.Windows.Forms;

namespace TypeMock.Productivity.Events
{
    public delegate int HookProcMouse(int code, IntPtr wParam, ref MOUSEHOOKSTRUCTEX lParam);

    public struct MOUSEHOOKSTRUCT
    {
        public Point pt;
        public IntPtr WindowHandle;
        public uint wHitTestCode;
        public UIntPtr dwExtraInfo;
    }

    public struct MOUSEHOOKSTRUCTEX
    {
        public MOUSEHOOKSTRUCT mstruct;
        public uint mouseData;
    }

    /// <summary>
    /// This is the file's own two-int point type, not System.Drawing.Point.
    /// </summary>
    public struct Point
    {
        public int X;
        public int Y;
    }
}
