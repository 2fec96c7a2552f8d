using System;
using Microsoft.VisualStudio.TextManager.Interop;
#pragma warning disable 649

namespace TypeMock.Productivity.Common
{
    /// <summary>
    /// Values match the Win32 RedrawWindow flags and can be combined with bitwise OR.
    /// </summary>
    [Flags]
    internal enum RedrawWindowFlags : int
    {
        /// <summary>
        /// INVALIDATE and VALIDATE have opposite effects, as do ERASE and NOERASE. Combine at most
        /// one of each pair.
        /// </summary>
        RDW_INVALIDATE = 0x0001,
        RDW_INTERNALPAINT = 0x0002,
        RDW_ERASE = 0x0004,
        RDW_VALIDATE = 0x0008,
        RDW_NOINTERNALPAINT = 0x0010,
        RDW_NOERASE = 0x0020,
        RDW_NOCHILDREN = 0x0040,
        /// <summary>
        /// ALLCHILDREN and NOCHILDREN are exclusive choices for whether child windows are redrawn
        /// too.
        /// </summary>
        RDW_ALLCHILDREN = 0x0080,
        /// <summary>
        /// UPDATENOW makes the redraw happen before the call returns, not at the next paint.
        /// </summary>
        RDW_UPDATENOW = 0x0100,
        RDW_ERASENOW = 0x0200,
        RDW_FRAME = 0x0400,
        RDW_NOFRAME = 0x0800
    }

    /// <summary>
    /// Values match the Win32 ShowWindow commands. Several names share a value, so converting a
    /// number back to a name is ambiguous.
    /// </summary>
    internal enum ShowWindowCommand
    {
        /// <summary>
        /// Minimizes a window, even if the thread that owns the window is not responding. This flag should only be used when minimizing windows from a different thread.
        /// </summary>
        SW_FORCEMINIMIZE = 11,
        /// <summary>
        /// Hides the window and activates another window.
        /// </summary>
        SW_HIDE = 0,
        /// <summary>
        /// SW_MAX is the highest command value and equals SW_FORCEMINIMIZE.
        /// </summary>
        SW_MAX = 11,
        /// <summary>
        /// Maximizes the specified window.
        /// </summary>
        SW_MAXIMIZE = 3,
        /// <summary>
        /// Minimizes the specified window and activates the next top-level window in the Z order.
        /// </summary>
        SW_MINIMIZE = 6,
        /// <summary>
        /// Same value as SW_SHOWNORMAL.
        /// </summary>
        SW_NORMAL = 1,
        /// <summary>
        /// Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when restoring a minimized window.
        /// </summary>
        SW_RESTORE = 9,
        /// <summary>
        /// Activates the window and displays it in its current size and position.
        /// </summary> 
        SW_SHOW = 5,
        /// <summary>
        /// Sets the show state based on the SW_* value specified in the STARTUPINFO structure passed to the CreateProcess function by the program that started the application.
        /// </summary> 
        SW_SHOWDEFAULT = 10,
        /// <summary>
        /// Same value as SW_MAXIMIZE.
        /// </summary>
        SW_SHOWMAXIMIZED = 3,
        SW_SHOWMINIMIZED = 2,
        /// <summary>
        /// Displays the window as a minimized window. This value is similar to SW_SHOWMINIMIZED, except the window is not activated.
        /// </summary>
        SW_SHOWMINNOACTIVE = 7,
        /// <summary>
        /// Shows the window in its current state without activating it.
        /// </summary>
        SW_SHOWNA = 8,
        /// <summary>
        /// Shows the window at its most recent size and position without activating it.
        /// </summary>
        SW_SHOWNOACTIVATE = 4,
        /// <summary>
        /// Activates and displays the window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
        /// </summary>
        SW_SHOWNORMAL = 1
    }
}
