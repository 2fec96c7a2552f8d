/*
 * Subclasses Visual Studio editor panes, whose window class is VsTextEditPane, with
 * KeyboardMouseWatcher objects and turns their input into caret-change, Escape and scroll events.
 * Panes are registered either by enumerating the child windows of a handle or, when a text window
 * is created, by walking down from the tab whose caption matches. Closing a text window unhooks
 * and releases its watcher. subclassedWindows maps each pane handle to its watcher, and
 * windowHandles maps each window to its pane. On every input the active text window and caret are
 * compared with the last recorded ones, and CaretChanged is raised only when something differs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TypeMock.Productivity.Common;
using TypeMock.Productivity.Common.Model;
using EnvDTE;
using EnvDTE80;

namespace TypeMock.Productivity.Events
{
	partial class CaretWatcher : IDisposable
	{
		readonly DTE2 applicationObject;
		readonly WindowEvents windowEvents;
		readonly IntPtr mainWindowHandle;
		readonly Dictionary<Window, IntPtr> windowHandles;
		readonly Dictionary<IntPtr, KeyboardMouseWatcher> subclassedWindows;
		TextWindow oldWindow;
		int oldLine;
		int oldCol;

		/// <summary>
		/// Starting with an empty delegate lets these events be raised without a null check.
		/// </summary>
		public event CaretChangedEventHandler CaretChanged = delegate { };
		public event EventHandler EscapeClicked = delegate { };
		public event EventHandler MouseScrolled = delegate { };

		void RegisterChildWindows(IntPtr handle)
		{
			UnmanagedWrapper.EnumWindowsProc childWindowOperator = RegisterChildWindow;
			// EnumChildWindows calls RegisterChildWindow once for each descendant window of
			// handle.
			UnmanagedWrapper.EnumChildWindows(handle, childWindowOperator, IntPtr.Zero);
		}

		bool RegisterChildWindow(IntPtr hwnd, IntPtr lparam)
		{
			if (IsEditorWindow(hwnd))
			{
				KeyboardMouseWatcher keyboardMouseWatcher = new KeyboardMouseWatcher();
				keyboardMouseWatcher.AssignHandle(hwnd);
				keyboardMouseWatcher.InputDetected += OnInput;
				keyboardMouseWatcher.EscapeClicked += InvokeEscapeClicked;
				keyboardMouseWatcher.MouseScrolled += InvokeMouseScrollEvent;
				// Dictionary.Add throws if the same pane handle is registered twice.
				subclassedWindows.Add(hwnd, keyboardMouseWatcher);
			}
			// Returning true keeps the enumeration going over the remaining child windows.
			return true;
		}

		static bool IsEditorWindow(IntPtr hWnd)
		{
			StringBuilder className = new StringBuilder(256);
			IntPtr classNameLength = UnmanagedWrapper.GetClassName(hWnd, className, className.Capacity);
			// GetClassName returns the number of characters copied, or zero on failure, so a
			// failed lookup never counts as an editor pane.
			return classNameLength != IntPtr.Zero && className.ToString() == "VsTextEditPane";
		}

		void OnWindowCreated(Window window)
		{
			TextWindow textWindow = window.Object as TextWindow;
			if(textWindow != null)
			{
				string caption = textWindow.Parent.Caption;
				IntPtr txtEditPaneHandle = GetVsTextEditPaneHandle(caption);
				// The pane handle is recorded per window so OnWindowClosing can find it without
				// searching by caption again.
				windowHandles[textWindow.Parent] = txtEditPaneHandle;
				KeyboardMouseWatcher keyboardMouseWatcher = new KeyboardMouseWatcher();
				keyboardMouseWatcher.AssignHandle(txtEditPaneHandle);
				keyboardMouseWatcher.InputDetected += OnInput;
				keyboardMouseWatcher.EscapeClicked += InvokeEscapeClicked;
				keyboardMouseWatcher.MouseScrolled += InvokeMouseScrollEvent;
				subclassedWindows.Add(txtEditPaneHandle, keyboardMouseWatcher);
			}
		}

		void OnWindowClosing(Window window)
		{
			TextWindow textWindow = window.Object as TextWindow;
			if(textWindow != null)
			{
				// A pane subclassed at start-up was not recorded at creation, so it is found by
				// caption as OnWindowCreated finds it.
				IntPtr txtEditPaneHandle;
				if (!windowHandles.TryGetValue(textWindow.Parent, out txtEditPaneHandle))
					txtEditPaneHandle = GetVsTextEditPaneHandle(textWindow.Parent.Caption);
				windowHandles.Remove(textWindow.Parent);
				// Throws KeyNotFoundException if the pane was never subclassed.
				KeyboardMouseWatcher watcher = subclassedWindows[txtEditPaneHandle];
				subclassedWindows.Remove(txtEditPaneHandle);
				watcher.InputDetected -= OnInput;
				watcher.EscapeClicked -= InvokeEscapeClicked;
				watcher.MouseScrolled -= InvokeMouseScrollEvent;
				watcher.ReleaseHandle();
			}
		}

		void InvokeEscapeClicked(object sender, EventArgs e)
		{
			EscapeClicked(sender, e);
		}

		void InvokeCaretChangeEvent(TextWindow activeWindow)
		{
			VirtualPoint pos = activeWindow.Selection.ActivePoint;
			CaretChanged(this, new CaretChangedEventArgs(new CodeLocation(pos.Line, pos.LineCharOffset)));
		}

		void InvokeMouseScrollEvent(object sender, EventArgs e)
		{
			MouseScrolled(sender, e);
		}

		IntPtr GetVsTextEditPaneHandle(string caption)
		{
			// Takes the child of the main window whose caption matches, then descends three times
			// through each first child; the pane is taken to be the window three levels below that
			// tab.
			IntPtr tabHandle = UnmanagedWrapper.FindWindowEx(mainWindowHandle, IntPtr.Zero, null, caption);
			tabHandle = UnmanagedWrapper.FindWindowEx(tabHandle, IntPtr.Zero, null, null);
			tabHandle = UnmanagedWrapper.FindWindowEx(tabHandle, IntPtr.Zero, null, null);
			return UnmanagedWrapper.FindWindowEx(tabHandle, IntPtr.Zero, null, null);
		}

		void OnInput(object sender, EventArgs e)
		{
			NotifyOnCaretChange();
		}

		void NotifyOnCaretChange()
		{
		  try
		  {
		    TextWindow window = applicationObject.ActiveWindow.Object as TextWindow;
		    if (window == null)
		    {
		      // Clearing the record means a later return to any text window counts as a change and
		      // raises CaretChanged.
		      oldWindow = null;
		      oldLine = 0;
		      oldCol = 0;
		      return;
		    }
		    bool windowChanged = oldWindow != window;
		    bool hasCaretMoved = HasCaretPositionMoved(window);
		    if (windowChanged || hasCaretMoved)
		    {
		      BackupCaretLocation(window);
		      InvokeCaretChangeEvent(window);
		    }
		  }
		  catch (System.Runtime.InteropServices.COMException)
		  {
		    //In case of no ActiveWindow returns Ole Name is Invalid (from EnvDTE lib)
		  }
		}

		bool HasCaretPositionMoved(TextWindow activeWindow)
		{
			VirtualPoint currentLocation = activeWindow.Selection.ActivePoint;
			// The comparison uses VirtualDisplayColumn, where tabs are expanded, but
			// InvokeCaretChangeEvent reports LineCharOffset, so the stored and reported columns
			// can differ on lines with tabs.
			return currentLocation.Line != oldLine || currentLocation.VirtualDisplayColumn != oldCol;
		}

		void BackupCaretLocation(TextWindow activeWindow)
		{
			oldLine = activeWindow.Selection.ActivePoint.Line;
			oldCol = activeWindow.Selection.ActivePoint.VirtualDisplayColumn;
			oldWindow = activeWindow;
		}
	}
}
