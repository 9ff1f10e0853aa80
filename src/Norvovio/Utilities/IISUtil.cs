using System;
using System.Data;
using System.DirectoryServices;

namespace Norvovio.Utilities
{
	public class IISUtil
	{
		#region Private Constants

		private const string WEB_SERVER_KEY = "IIsWebServer";
		private const string IIS_ENTRY = "IIS://localhost/W3SVC";

		#endregion Private Constants

		#region Private Constructors

		private IISUtil()
		{
		}

		#endregion Private Constructors 

		#region Web Site Methods

		/// <summary>
		/// Returns the metabase index of the new site.
		/// </summary>
		public static int CreateWebSite(string webSiteName, string pathToRoot, int port)
		{
			if (webSiteName == null || webSiteName.Length == 0)
			{
				throw new ArgumentException("You must specify a web site name");
			}

			if (pathToRoot == null || pathToRoot.Length == 0)
			{
				throw new ArgumentException("You must specify a home directory for the web site");
			}

			if (port < 1 || port > 65535)
			{
				throw new ArgumentException ("Your specified port must be from 1 to 65535");
			}

			//Open the IIS metabase under the local machine w3svc folder
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);

			//Find the highest index in the folder of web servers
			int index = 1;
			// Starting from 1 means the first index handed out is at least 2. For example, with
			// sites 1 and 3 present the new site gets 4, and with none it gets 2.
			foreach (DirectoryEntry deEntry in deIIS.Children)
			{
				if (deEntry.SchemaClassName == WEB_SERVER_KEY)
				{
					int curIndex; 
					// Web server entries are named by their numeric index. A non-numeric name
					// makes Convert.ToInt32 throw FormatException.
					curIndex = Convert.ToInt32(deEntry.Name);
					if (curIndex > index)
					{
						index = curIndex;
					}
				}
			}
			
			//Add 1 
			index = index + 1;

			//Create the new entry 
			DirectoryEntry deNewServer = (DirectoryEntry)deIIS.Invoke("Create",
				WEB_SERVER_KEY, index);
			
			//Apply all of the system properties
			deNewServer.Invoke("Put", "ServerComment", webSiteName);
			deNewServer.Invoke("Put", "KeyType", WEB_SERVER_KEY);
			// The binding format is IP:port:host. An empty IP and host bind all addresses, so port
			// 8080 gives ":8080:".
			deNewServer.Invoke("Put", "ServerBindings", ":" + port.ToString() + ":");
			deNewServer.Invoke("Put", "ServerState", 1);
			deNewServer.Invoke("Put", "FrontPageWeb", 1);
			deNewServer.Invoke("Put", "DefaultDoc", @"default.aspx");
			deNewServer.Invoke("Put", "SecureBindings", ":443:");
			deNewServer.Invoke("Put", "ServerAutoStart", 0);
			deNewServer.Invoke("Put", "ServerSize", 1);

			//Save settings to the IIS metabase
			deNewServer.Invoke("SetInfo");

			//Create the virtual root entry
			DirectoryEntry deRoot = deNewServer.Children.Add("Root", "IISWebVirtualDir");

			//Apply all of the directory properties
			deRoot.Properties["AppIsolated"][0] = 2;
			deRoot.Properties["Path"][0] = pathToRoot;
			deRoot.Properties["AccessFlags"][0] = 513;//hex200 = script,hex1 = read
			deRoot.Properties["FrontPageWeb"][0] = 1;
			// AppRoot embeds the index, so site 4 gets LM/W3SVC/4/Root. It must use the index just
			// created.
			deRoot.Properties["AppRoot"][0] = "LM/W3SVC/" + index + "/Root";
			deRoot.Properties["AppFriendlyName"][0] = "Default Application";

			//Save directory properties to the IIS metabase
			deRoot.CommitChanges();
			deNewServer.CommitChanges();

			return index;
		}

		public static void StopWebSite(int siteID)
		{
			DirectoryEntry deSite = new DirectoryEntry(IIS_ENTRY + @"/" + siteID);
			deSite.Invoke("stop", null);
		}

		public static void StartWebSite(int siteID)
		{
			DirectoryEntry deSite = new DirectoryEntry(IIS_ENTRY + @"/" + siteID);
			deSite.Invoke("start", null);
		}

		/// <summary>
		/// Sends stop to every web server entry whatever its current state.
		/// </summary>
		public static void StopAllWebSites()
		{
			//Open the IIS metabase under the local machine w3svc folder
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);

			foreach (DirectoryEntry deEntry in deIIS.Children)
			{
				if (deEntry.SchemaClassName == WEB_SERVER_KEY)
				{
					deEntry.Invoke("stop", null);
				}
			}
		}

		/// <summary>
		/// Returns the index of a site whose ServerState is 2 (Started), or -1 if none. With
		/// several started, the last one enumerated wins.
		/// </summary>
		public static int GetStartedSiteID()
		{
			//Open the IIS metabase under the local machine w3svc folder
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);

			int index = -1;
			foreach (DirectoryEntry deEntry in deIIS.Children)
			{
				if (deEntry.SchemaClassName == WEB_SERVER_KEY)
				{
					if ((IISWebSiteStates)Convert.ToInt32(deEntry.Invoke("Get", "ServerState")) == IISWebSiteStates.Started)
					{
						index = Convert.ToInt32(deEntry.Name);
					}
				}
			}

			return index;
		}

		public static void DeleteWebSite(int siteID)
		{
			//Open the IIS metabase under the local machine w3svc folder
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);
			deIIS.Invoke("Delete", WEB_SERVER_KEY, siteID);
		}

		/// <summary>
		/// One row per web server, in enumeration order. Callers rely on that order to map row
		/// positions to list and menu positions. ID holds the entry name as a string.
		/// </summary>
		public static DataTable GetWebSites()
		{
			//Open the IIS metabase under the local machine w3svc folder
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);

			//Create the table and initialize the columns
			DataTable dtSites = new DataTable("Sites");
			dtSites.Columns.Add(new DataColumn("ID", typeof(string)));
			dtSites.Columns.Add(new DataColumn("SiteName", typeof(string)));
			dtSites.Columns.Add(new DataColumn("State", typeof(string)));

			DataRow newRow;

			foreach (DirectoryEntry deEntry in deIIS.Children)
			{
				if (deEntry.SchemaClassName == WEB_SERVER_KEY)
				{
					newRow = dtSites.NewRow();
					newRow["ID"] = deEntry.Name;
					newRow["SiteName"] = Convert.ToString(deEntry.Invoke("Get", "ServerComment"));
					newRow["State"] = GetUserFriendlyState(Convert.ToInt32(deEntry.Invoke("Get","ServerState")));
					dtSites.Rows.Add(newRow);
				}
			}
			return dtSites;
		}

		#endregion Web Site Methods

		#region Helper Methods
		
		/// <summary>
		/// Maps ServerState codes 1 to 7 to display text; any other value gives Unknown. The text
		/// for 2 must stay equal to STRING_STATE_STARTED in IISAdminWindow.
		/// </summary>
		private static string GetUserFriendlyState(int currentState)
		{
			switch ((IISWebSiteStates)currentState)
			{
				case IISWebSiteStates.Starting:
					return "Starting";
				case IISWebSiteStates.Started:
					return "Started";
				case IISWebSiteStates.Stopping:
					return "Stopping";
				case IISWebSiteStates.Stopped:
					return "Stopped";
				case IISWebSiteStates.Pausing:
					return "Pausing";
				case IISWebSiteStates.Paused:
					return "Paused";
				case IISWebSiteStates.Continuing:
					return "Continuing";
				default:
					return "Unknown";
			}
		}

		#endregion Helper Methods
	}
}
