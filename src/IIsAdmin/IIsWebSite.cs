using System;
using System.DirectoryServices;

namespace IIsAdmin
{
	/// <summary>
	/// Represents a Web Site running on IIS.
	/// </summary>
	/// <remarks>
	/// The IIsWebSite class is primarily used by the IIsWebSiteCollection class.  The IIsWebSiteCollection class
	/// contains a collection of IIsWebSite instances.  An IIsWebSite instance represents a web site running
	/// in IIS.
	/// </remarks>
	public class IIsWebSite : IDisposable
	{
		/// <summary>
		/// Set once; repeated Dispose calls do nothing.
		/// </summary>
		private bool _disposed = false;
		private DirectoryEntry _entry;

		#region WebSite Events

		private IIsWebSiteEventHandler _startedHandler;
		public event IIsWebSiteEventHandler Started
		{
			add
			{
				_startedHandler += value;
			}
			remove
			{
				_startedHandler -= value;
			}
		}

		private IIsWebSiteEventHandler _stoppedHandler;
		public event IIsWebSiteEventHandler Stopped
		{
			add
			{
				_stoppedHandler += value;
			}
			remove
			{
				_stoppedHandler -= value;
			}
		}
		#endregion

		#region Constructor / Destructor

		/// <summary>
		/// Owns the entry and disposes it; instances are created only through FromDirectoryEntry,
		/// which rejects null.
		/// </summary>
		private IIsWebSite(DirectoryEntry entry)
		{
			_entry = entry;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					_entry.Dispose();
				}
				_disposed = true;
			}
		}

		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Issues the 'start' command to the web server instance.
		/// </summary>
		public void Start()
		{
			try
			{
				// Issue the start command
				_entry.Invoke("start", new object[0]);
			}
			catch (Exception ex)
			{
				// Master exception catcher
				ExceptionUtilities.DisplayException(ex);
			}
			
			// Raised even when the start command threw and the error was shown, so listeners
			// refresh in both cases.
			OnStarted(this, new IIsWebSiteEventArgs(this));
		}
		
		/// <summary>
		/// Issues the 'stop' command to the web server instance.
		/// </summary>
		public void Stop()
		{
			try
			{
				// Issue the stop command
				_entry.Invoke("stop", new object[0]);
			}
			catch (Exception ex)
			{
				// Master exception catcher
				ExceptionUtilities.DisplayException(ex);
			}
						
			// Raised even when the stop command failed, like Started.
			OnStopped(this, new IIsWebSiteEventArgs(this));
		}
		
		/// <summary>
		/// Issues the 'delete' command to the web sever instance.
		/// </summary>
		public void Delete()
		{
			try
			{
				// Stop the site
				Stop();

				// Issue the delete command
				using (DirectoryEntry parent = _entry.Parent)
				{
					parent.Invoke("Delete", new object[] {IIsConstants.IIsWebServerName, _entry.Name});
				}
			}
			catch (Exception ex)
			{
				// Master exception catcher
				ExceptionUtilities.DisplayException(ex);
			}
		}
		#endregion

		#region Public Instance Properties

		/// <summary>
		/// Only Started counts as active; Starting, Paused and the other states read as inactive.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return (this.State == IIsWebSiteStates.Started);
			}
		}

		/// <summary>
		/// Gets the name of the server.
		/// </summary>
		public string Name
		{
			get
			{
				// Each read makes a call to IIS; no value is cached.
				return Convert.ToString(_entry.Invoke("Get", new object[] {"ServerComment"}));
			}
		}
		
		/// <summary>
		/// Gets the path to the server.
		/// </summary>
		public string Path
		{
			get
			{
				return _entry.Path;
			}
		}
		
		/// <summary>
		/// Gets the index of the server.
		/// </summary>
		public int Index
		{
			get
			{
				// The entry name must be numeric or this throws a FormatException.
				return Convert.ToInt32(_entry.Name);
			}
		}

		/// <summary>
		/// Gets the state of the server.
		/// </summary>
		public IIsWebSiteStates State
		{
			get
			{
				// The raw ServerState number is cast directly, so a value outside 1 to 7 yields an
				// unnamed enum value.
				return (IIsWebSiteStates)Convert.ToInt32(_entry.Invoke("Get", new object[] {"ServerState"}));
			}
		}
		#endregion

		#region Internal Methods

		protected virtual void OnStarted(object sender, IIsWebSiteEventArgs e)
		{
			if (_startedHandler != null) _startedHandler(sender, e);
		}

		protected virtual void OnStopped(object sender, IIsWebSiteEventArgs e)
		{
			if (_stoppedHandler != null) _stoppedHandler(sender, e);
		}
		#endregion

		#region Overrided Methods
		
		public override string ToString()
		{
			return string.Format("IIsWebServer: Index = {0}, Name = {1}, State = {2}, Path = {3}",
				this.Index, this.Name, this.State, this.Path);
		}
		#endregion

		#region Static Methods
		
		public static IIsWebSite FromDirectoryEntry(DirectoryEntry entry)
		{
			if (entry == null)
				throw new ArgumentNullException("entry", "A valid DirectoryEntry object instance is required to create an IIsWebSite object instance.");
			
			return new IIsWebSite(entry);
		}
		#endregion
	}
}
