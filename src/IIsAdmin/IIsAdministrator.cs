using System;
using System.Diagnostics;
using System.DirectoryServices;
using System.IO;

namespace IIsAdmin
{
	/// <summary>
	/// Object that controls the administration of an Internet Information Server
	/// </summary>
	public class IIsAdministrator : IDisposable
	{
		#region Fields
		bool _disposed;
		IIsWebSiteCollection _sites;
		#endregion

		#region Initialization
		/// <summary>
		/// Constructor
		/// </summary>
		public IIsAdministrator()
		{
			RefreshWebSites();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Dispose the object, suppress finalization
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Dispose object, clean up resources
		/// </summary>
		/// <param name="disposing">Whether or not disposing of managed resources</param>
		private void Dispose(bool disposing)
		{
			if(!_disposed) 
			{
				if (disposing)
					_sites.Dispose();
				_disposed = true;
			}
		}	
		#endregion

		#region Properties
		/// <summary>
		/// Collection of Web sites
		/// </summary>
		public IIsWebSiteCollection WebSites
		{
			get { return _sites; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Refreshes the collection of Web Sites and reregisters events
		/// </summary>
		public void RefreshWebSites()
		{
			// get the data
			_sites = GetWebSites();
			// rebind events
			_sites.WebSiteStarted += new IIsWebSiteEventHandler(OnWebSiteStarted);
			// Each refresh replaces the collection without disposing or unhooking the previous
			// one.
			_sites.WebSiteStopped += new IIsWebSiteEventHandler(OnWebSiteStopped);
		}
		#endregion

		#region Events
		/// <summary>
		/// Called when a web site is about to be started
		/// </summary>
		public event IIsWebSiteEventHandler WebSiteStarted;
		/// <summary>
		/// Called when a web site is about to be stopped
		/// </summary>
		public event IIsWebSiteEventHandler WebSiteStopped;

		/// <summary>
		/// Forwards the collection's event with the original sender, so handlers see the site
		/// collection, not this object.
		/// </summary>
		protected virtual void OnWebSiteStarted(object sender, IIsWebSiteEventArgs e)
		{
			if(WebSiteStarted != null)
				WebSiteStarted(sender, e);
		}
		protected virtual void OnWebSiteStopped(object sender, IIsWebSiteEventArgs e)
		{
			if(WebSiteStopped != null)
				WebSiteStopped(sender, e);
		}
		#endregion

		#region Static Methods
		/// <summary>
		/// Gets the Web Sites hosted by the local IIs server
		/// </summary>
		/// <returns>Collection of Web Sites</returns>
		public static IIsWebSiteCollection GetWebSites()
		{
			// The metabase root is disposed when the collection is built; the site objects keep
			// their own entries.
			using (DirectoryEntry w3svc = new DirectoryEntry(IIsConstants.IIsW3SvcPath))
			{
				IIsWebSiteCollection sites = new IIsWebSiteCollection();
			
				IIsWebSite current;

				// iterate through entries in metabase
				foreach(DirectoryEntry entry in w3svc.Children)
				{
					// use web servers
					if(IsWebServerSchema(entry))
					{
						current = IIsWebSite.FromDirectoryEntry(entry);
						
						// add to sites
						sites.Add(current);
					}
				}
				return sites;
			}
		}
		/// <summary>
		/// Return whether or not the given directory entry is a web server schema object
		/// </summary>
		/// <param name="entry">Entry to test</param>
		/// <returns>Whether the entry is a web server schema object</returns>
		private static bool IsWebServerSchema(DirectoryEntry entry)
		{
			// Case-insensitive match, unlike the exact comparison CreateWebSite uses when scanning
			// ids.
			return (String.Compare(entry.SchemaClassName, IIsConstants.IIsWebServerName, true)==0);
		}
		#region PreACT
		/// <summary>
		/// Creates a new website
		/// </summary>
		/// <param name="name">Name of the site</param>
		/// <param name="homeDirectory">Root directory of the site</param>
		/// <param name="port">Port to host the site on</param>
		/// <returns>Web site object controlling newly created site</returns>
		public static IIsWebSite CreateWebSite(string name, string homeDirectory, int port)
		{
			// validate arguments
			if(name == null || name.Length == 0)
				throw new ArgumentException("You must specify a web site name");
			if(homeDirectory == null || homeDirectory.Length == 0)
				throw new ArgumentException("You must specify a home directory for the web site");
			// A binding takes a port from 1 to 65535.
			if(port < 1 || port > 65535)
				throw new ArgumentException("Your specified port must be from 1 to 65535");
			
			// find the highest existing site id
			DirectoryEntry w3svc = new DirectoryEntry(IIsConstants.IIsW3SvcPath);
			// Starting at 1 means the first created site gets id 2 even when no sites exist, so
			// the new id is always at least 2.
			int maxWebSiteId = 1;
			int currentWebSiteId;
			foreach(DirectoryEntry entry in w3svc.Children)
			{
				// Every web server child must have a numeric name here; a non-numeric name makes
				// Convert.ToInt32 throw and aborts creation.
				if(entry.SchemaClassName==IIsConstants.IIsWebServerName)
				{
					// get id
					currentWebSiteId = Convert.ToInt32(entry.Name);
					// set max
					if(currentWebSiteId > maxWebSiteId)
						maxWebSiteId = currentWebSiteId;
				}
			}
			// increment max
			maxWebSiteId++;
			// create new site
				
			DirectoryEntry newSite = (DirectoryEntry)w3svc.Invoke("Create", 
				new object[]{IIsConstants.IIsWebServerName, maxWebSiteId});
			
			newSite.Invoke("Put", 
				new object[]{"ServerComment", name});
			newSite.Invoke("Put", 
				new object[]{"KeyType", IIsConstants.IIsWebServerName});
			// Binding format is "IP:port:host" with IP and host left blank, e.g. port 8080 gives
			// ":8080:".
			newSite.Invoke("Put", 
				new object[]{"ServerBindings", ":" + port.ToString() + ":"});
			newSite.Invoke("Put", 
				new object[]{"ServerState", 1});
			newSite.Invoke("Put", 
				new object[]{"FrontPageWeb", 1});
			newSite.Invoke("Put", 
				new object[]{"DefaultDoc", "default.aspx"});
			newSite.Invoke("Put", 
				new object[]{"SecureBindings", ":443:"});
			newSite.Invoke("Put", 
				new object[]{"ServerAutoStart", 0});
			newSite.Invoke("Put", 
				new object[]{"ServerSize", 1});
			newSite.Invoke("SetInfo", new object[] { });
		     
			// Create a virtual directory for the new site:
			DirectoryEntry newRoot = newSite.Children.Add("Root", "IIsWebVirtualDir");
			// additional properties
			newRoot.Properties["AppIsolated"][0] = 2;
			newRoot.Properties["Path"][0] = homeDirectory;
			// Flag value stored as given by the metabase's access-flag bits.
			newRoot.Properties["AccessFlags"][0] = 513;
			newRoot.Properties["FrontPageWeb"][0] = 1;
			// Must match the path of the new virtual directory, e.g. site id 5 gives
			// "/LM/W3SVC/5/Root".
			newRoot.Properties["AppRoot"][0] = "/LM/W3SVC/" + maxWebSiteId + "/Root";
			newRoot.Properties["AppFriendlyName"][0] = "Default Application";

			// save data
			newRoot.CommitChanges();
			// The root is committed before its parent site entry.
			newSite.CommitChanges();
			newRoot.Dispose();
			newSite.Dispose();
			w3svc.Dispose();

			// pull up new site
			DirectoryEntry newSiteDirectory = new DirectoryEntry(IIsConstants.IIsW3SvcPath + "/" + maxWebSiteId);
			IIsWebSite returnSite = IIsWebSite.FromDirectoryEntry(newSiteDirectory);
			// restart old site to finish
			IIsWebSiteCollection sites = GetWebSites();
			IIsWebSite activeSite = sites.ActiveWebSite;
			// The active site is stopped first so the new site can start even if both share the
			// same binding, then it is restarted.
			if(activeSite != null)
			{
				activeSite.Stop();
				returnSite.Start();
				returnSite.Stop();
				activeSite.Start();
			}
			else
			{
				returnSite.Start();
				returnSite.Stop();
			}
			sites.Dispose();
			// return site object
			return returnSite;
		}

		/// <summary>
		/// Restarts IIs using the iisreset.exe file
		/// </summary>
		public static void RestartIIs()
		{
			try
			{
				// get process path
				string iisReset = Environment.GetFolderPath(Environment.SpecialFolder.System);
				iisReset = Path.Combine(iisReset, IIsConstants.IIsResetPath);

				// Blocks the caller until iisreset finishes; the main window calls this on a
				// thread-pool thread, so its UI stays responsive.
				using (Process process = Process.Start(iisReset))
				{
					process.WaitForExit();
				}
			}
			catch(Exception ex)
			{
				// Failures are shown to the user rather than rethrown, so callers never see an
				// exception from here.
				Debug.WriteLine(ex);
				ExceptionUtilities.DisplayException(ex);
			}
		}

		/// <summary>
		/// Opens the IIs management console
		/// </summary>
		public static void OpenIIsManagementConsole()
		{
			try
			{
				// get path
				string iisMmc = Environment.GetFolderPath(Environment.SpecialFolder.System);
				iisMmc = Path.Combine(iisMmc, IIsConstants.IIsMmcConsolePath);
			
				// try to open mmc console
				Process.Start(iisMmc);
			}
			catch(Exception ex)
			{
				// Errors such as a missing console file are shown to the user rather than
				// rethrown.
				Debug.WriteLine(ex);
				ExceptionUtilities.DisplayException(ex);
			}

		}
		#endregion
		#endregion
	}
}
