/*
 * Declares the caret-changed event delegate and the keyboard hook callback signature.
 */
using System;
using System.Windows.Forms;

namespace TypeMock.Productivity.Events
{
    internal delegate void CaretChangedEventHandler(object sender, CaretChangedEventArgs e);

    public delegate int HookProcKeyboard(int code, IntPtr wParam, IntPtr lParam);
}
