using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;

namespace TypeMock.Productivity.Events
{
	partial class CaretWatcher
	{
		/// <summary>
		/// Listens for editor windows opening and closing, and subclasses the panes already open.
		/// </summary>
		public CaretWatcher(DTE2 applicationObject)
		{
			this.applicationObject = applicationObject;
			mainWindowHandle = (IntPtr)applicationObject.MainWindow.HWnd;
			windowHandles = new Dictionary<Window, IntPtr>();
			subclassedWindows = new Dictionary<IntPtr, KeyboardMouseWatcher>();
			// Kept in a field: the events stop firing once their object is collected.
			windowEvents = applicationObject.Events.get_WindowEvents(null);
			windowEvents.WindowCreated += OnWindowCreated;
			windowEvents.WindowClosing += OnWindowClosing;
			RegisterChildWindows(mainWindowHandle);
		}

		/// <summary>
		/// Stops listening and releases every subclassed pane.
		/// </summary>
		public void Dispose()
		{
			windowEvents.WindowCreated -= OnWindowCreated;
			windowEvents.WindowClosing -= OnWindowClosing;
			foreach (KeyboardMouseWatcher watcher in subclassedWindows.Values)
			{
				watcher.InputDetected -= OnInput;
				watcher.EscapeClicked -= InvokeEscapeClicked;
				watcher.MouseScrolled -= InvokeMouseScrollEvent;
				watcher.ReleaseHandle();
			}
			subclassedWindows.Clear();
			windowHandles.Clear();
		}
	}
}
