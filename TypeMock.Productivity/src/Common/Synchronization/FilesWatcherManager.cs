/*
 * Shares one file watcher per assembly path among any number of listeners: the first registration
 * for a path creates a watcher for last-write changes to that file, and removing its last listener
 * disposes it. Both dictionaries are kept in step under one lock, and change events fan out to a
 * snapshot of the path's listeners.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TypeMock.Productivity.Logging;

namespace TypeMock.Productivity.Common.Synchronization
{
	public class FilesWatcherManager
	{
		private readonly Dictionary<string, FileSystemWatcher> fileSystemWatchers
			= new Dictionary<string, FileSystemWatcher>();

		private readonly Dictionary<string, ICollection<IAssemblyListener>> assemblyListeners
			= new Dictionary<string, ICollection<IAssemblyListener>>();

		private object registrationLock = new object(); // Don't lock(this) - should be accessible from outside

		public FilesWatcherManager()
		{
		}

		public void Register(string path, IAssemblyListener listener)
		{
			lock (registrationLock)
			{
				FileSystemWatcher watcher;
				if (!fileSystemWatchers.TryGetValue(path, out watcher))
				{
					watcher = CreateWatcherForPath(path);
					fileSystemWatchers.Add(path, watcher);
					watcher.Changed += OnFileChanged;
					assemblyListeners.Add(path, new List<IAssemblyListener>());
				}

				// Listeners are kept in a list, so a listener registered twice is notified twice
				// and must be unregistered twice.
				assemblyListeners[path].Add(listener);
			}
		}

		public void Unregister(string path, IAssemblyListener listener)
		{
			lock (registrationLock)
			{
				if (!assemblyListeners.ContainsKey(path))
				{
					return;
				}
				assemblyListeners[path].Remove(listener);
				// The watcher lives only while its path has a listener; disposing it stops further
				// change events.
				if (assemblyListeners[path].Count == 0)
				{
					assemblyListeners.Remove(path);
					FileSystemWatcher watcher = fileSystemWatchers[path];
					fileSystemWatchers.Remove(path);
					watcher.Dispose();
				}
			}
		}

		private static FileSystemWatcher CreateWatcherForPath(string assemblyPath)
		{
			string assemblyDirectory = Path.GetDirectoryName(assemblyPath);
			string assemblyFileName = Path.GetFileName(assemblyPath);
			return CreateFileSystemWatcher(assemblyDirectory, assemblyFileName);
		}

		internal static FileSystemWatcher CreateFileSystemWatcher(
		   string assemblyDirectory, string assemblyFileName)
		{
			return new FileSystemWatcher(assemblyDirectory, assemblyFileName)
			{
				NotifyFilter = NotifyFilters.LastWrite,
				EnableRaisingEvents = true
			};
		}

		internal void OnFileChanged(object sender, FileSystemEventArgs e)
		{
			// Copies the listener list under the lock so a listener may register or unregister
			// during the callback without breaking the loop; a path whose last listener has gone
			// has no one to notify.
			ICollection<IAssemblyListener> registered;
			List<IAssemblyListener> listeners;
			lock (registrationLock)
			{
				// Events are matched by the event's full path, so listeners are reached only when
				// they registered with that same path string.
				if (!assemblyListeners.TryGetValue(e.FullPath, out registered))
					return;
				listeners = new List<IAssemblyListener>(registered);
			}
			foreach (IAssemblyListener listener in listeners)
			{
				// A failing listener is logged and skipped so the rest still receive the change.
				try
				{
					listener.OnChange(e.FullPath);
				}
				catch (Exception exception)
				{
					TMTrace.WriteLine("Failed to refresh assembly {0} : {1}", e.FullPath, exception);
				}
			}
		}
	}
}
