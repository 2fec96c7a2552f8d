/*
 * Wraps a raw window handle in the Windows Forms IWin32Window interface, returning it unchanged
 * from Handle.
 */
using System;
using System.Windows.Forms;

namespace TypeMock.Productivity.Intellifake.Controller {
	public class WindowWrapper : IWin32Window {
		private IntPtr _hwnd;

		public WindowWrapper(IntPtr handle) {
			_hwnd = handle;
		}

		#region IWin32Window Members

		public IntPtr Handle {
			get { return _hwnd; }
		}

		#endregion
	}
}
