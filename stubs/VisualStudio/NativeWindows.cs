// Stands in for user32's window functions in the Visual Studio stand-in: registers with libuser32.so
// (stubs/user32) the handlers behind its exports, acting on this program's Windows Forms windows. A window's
// class name is its control's .NET type name (the editor pane's is VsTextEditPane).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace VisualStudioStandIn
{
	static class NativeWindows
	{
		const int SW_HIDE = 0, SW_SHOWNOACTIVATE = 4, SW_SHOWNA = 8, RDW_ALLCHILDREN = 0x80, RDW_UPDATENOW = 0x100;

		delegate IntPtr GetFocusHandler();
		delegate IntPtr SetFocusHandler(IntPtr hWnd);
		delegate IntPtr SetParentHandler(IntPtr child, IntPtr parent);
		delegate bool ShowWindowHandler(IntPtr hWnd, int cmd);
		delegate bool RedrawWindowHandler(IntPtr hWnd, int flags);
		delegate int ListChildrenHandler(IntPtr parent, IntPtr buffer, int size);
		delegate int ClassNameHandler(IntPtr hWnd, IntPtr buffer, int size);
		delegate IntPtr FindWindowHandler(IntPtr parent, IntPtr childAfter, string className, string caption);

		[DllImport("user32.dll")]
		static extern void user32_set_handlers(GetFocusHandler getFocus, SetFocusHandler setFocus, SetParentHandler setParent,
			ShowWindowHandler showWindow, RedrawWindowHandler redrawWindow, ListChildrenHandler listChildren,
			ClassNameHandler className, FindWindowHandler findWindow);

		// Kept in static fields so the collector never frees the thunks that libuser32.so calls.
		static readonly GetFocusHandler getFocus = GetFocus;
		static readonly SetFocusHandler setFocus = SetFocus;
		static readonly SetParentHandler setParent = SetParent;
		static readonly ShowWindowHandler showWindow = ShowWindow;
		static readonly RedrawWindowHandler redrawWindow = RedrawWindow;
		static readonly ListChildrenHandler listChildren = ListChildren;
		static readonly ClassNameHandler className = GetClassName;
		static readonly FindWindowHandler findWindow = FindWindowEx;
		static Form main;

		/// <summary>
		/// Hands the handlers to libuser32.so; call once at start, before any add-in loads.
		/// </summary>
		public static void Register(Form mainWindow)
		{
			main = mainWindow;
			user32_set_handlers(getFocus, setFocus, setParent, showWindow, redrawWindow, listChildren, className, findWindow);
		}

		static Control Find(IntPtr hWnd)
		{
			return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd) ?? Control.FromChildHandle(hWnd);
		}

		static IEnumerable<Control> Descendants(Control parent)
		{
			foreach (Control child in parent.Controls.Cast<Control>().ToList())
			{
				yield return child;
				foreach (Control descendant in Descendants(child))
					yield return descendant;
			}
		}

		static IEnumerable<Form> TopLevelForms()
		{
			return new[] { main }.Concat(Application.OpenForms.Cast<Form>()).Where(f => f != null && f.TopLevel).Distinct();
		}

		static IntPtr HandleOf(Control control)
		{
			return control == null ? IntPtr.Zero : control.Handle;
		}

		static IntPtr GetFocus()
		{
			return HandleOf(TopLevelForms().SelectMany(f => new Control[] { f }.Concat(Descendants(f)))
				.FirstOrDefault(c => c.IsHandleCreated && c.Visible && c.Focused));
		}

		static IntPtr SetFocus(IntPtr hWnd)
		{
			IntPtr previous = GetFocus();
			Control control = Find(hWnd);
			if (control == null)
				return IntPtr.Zero;
			Form form = control.TopLevelControl as Form;
			if (form != null && Form.ActiveForm != form)
				form.Activate();
			control.Focus();
			return previous;
		}

		/// <summary>
		/// Moves the control into the new parent, as a child window.
		/// </summary>
		static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
		{
			Control child = Find(hWndChild), parent = Find(hWndNewParent);
			Form form = child as Form;
			if (form != null && parent != null)
			{
				// As on Windows, a window with neither caption text nor control box gets no title bar.
				if (!form.ControlBox && form.Text.Length == 0)
					form.FormBorderStyle = FormBorderStyle.None;
				// A child window: its location is in the new parent's client coordinates, and, unlike a
				// WinForms child, it keeps its own font.
				form.Font = form.Font;
				form.TopLevel = false;
			}
			IntPtr oldParent = HandleOf(child.Parent);
			child.Parent = parent;
			return oldParent;
		}

		/// <summary>
		/// Windows destroys a closing window's child windows with it, but the .NET forms that SetParent moved there
		/// live on (a new handle, top-level and hidden, when next used): they leave the closing window, not disposed.
		/// </summary>
		public static void ReleaseAdopted(Control closing)
		{
			foreach (Form form in Descendants(closing).OfType<Form>().ToList())
			{
				form.Hide();
				form.Parent = null;
				form.TopLevel = true;
			}
		}

		/// <summary>
		/// Showing without activation gives the focus back to the control that held it.
		/// </summary>
		static bool ShowWindow(IntPtr hWnd, int cmd)
		{
			Control control = Find(hWnd);
			if (control == null)
				return false;
			bool wasVisible = control.Visible;
			if (cmd == SW_HIDE)
			{
				control.Hide();
				return wasVisible;
			}
			Control focused = Find(GetFocus());
			control.Show();
			if ((cmd == SW_SHOWNOACTIVATE || cmd == SW_SHOWNA) && focused != null && !focused.Focused)
				SetFocus(focused.Handle);
			return wasVisible;
		}

		static bool RedrawWindow(IntPtr hWnd, int flags)
		{
			Control control = Find(hWnd);
			if (control == null)
				return false;
			control.Invalidate((flags & RDW_ALLCHILDREN) != 0);
			if ((flags & RDW_UPDATENOW) != 0)
				control.Update();
			return true;
		}

		/// <summary>
		/// EnumChildWindows' list: the handles of all descendant windows, depth first, written into the buffer up to
		/// its size; returns how many were written (how many there are when the size is 0).
		/// </summary>
		static int ListChildren(IntPtr parent, IntPtr buffer, int size)
		{
			Control control = Find(parent);
			if (control == null)
				return 0;
			List<Control> children = Descendants(control).Where(c => c.IsHandleCreated).ToList();
			if (size == 0)
				return children.Count;
			int count = Math.Min(size, children.Count);
			for (int i = 0; i < count; i++)
				Marshal.WriteIntPtr(buffer, i * IntPtr.Size, children[i].Handle);
			return count;
		}

		static int GetClassName(IntPtr hWnd, IntPtr buffer, int size)
		{
			Control control = Control.FromHandle(hWnd);
			if (control == null || size <= 0)
				return 0;
			byte[] name = Encoding.UTF8.GetBytes(control.GetType().Name);
			int length = Math.Min(name.Length, size - 1);
			Marshal.Copy(name, 0, buffer, length);
			Marshal.WriteByte(buffer, length, 0);
			return length;
		}

		/// <summary>
		/// The next child of the parent (of the top-level forms when none) after childAfter whose class name and
		/// caption match those given.
		/// </summary>
		static IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string caption)
		{
			IEnumerable<Control> children = parent == IntPtr.Zero ? TopLevelForms().Cast<Control>()
				: (Find(parent)?.Controls.Cast<Control>() ?? Enumerable.Empty<Control>());
			children = children.Where(c => c.IsHandleCreated).ToList();
			if (childAfter != IntPtr.Zero)
				children = children.SkipWhile(c => c.Handle != childAfter).Skip(1);
			return HandleOf(children.FirstOrDefault(c => (className == null || c.GetType().Name == className) &&
				(caption == null || c.Text == caption)));
		}
	}
}
