using System;
using System.DirectoryServices;

namespace Norvovio.Utilities
{
	/// <summary>
	/// The IIS Class allows programatic access to Microsoft Internet Information Server
	/// 
	/// This class refines the IIS COM interface 
	/// </summary>
	public class IIS
	{
		/*
		Various Web Site Specific Constants and Strings
		*/
		private const string WEB_SERVER_KEY = "IIsWebServer";
		private const string IIS_ENTRY = @"IIS://localhost/W3SVC";

		public static IISWebSiteInfoCollection GetWebSites()
		{
			DirectoryEntry deIIS = new DirectoryEntry(IIS_ENTRY);
			IISWebSiteInfoCollection myWebSites = new IISWebSiteInfoCollection();


			foreach (DirectoryEntry entry in deIIS.Children)
			{
				if (IsWebServerSchema(entry.SchemaClassName))
				{
					myWebSites.Add(new IISWebSiteInfo(Convert.ToString(entry.Invoke("Get", "ServerComment")),
						Convert.ToInt32(entry.Name), (IISWebSiteStates)Convert.ToInt32(entry.Invoke("Get", "ServerState"))));
				}
				entry.Dispose();
			}

			deIIS.Dispose();
			return myWebSites;
		}

		/// <summary>
		/// The match is case-insensitive, unlike the exact comparison against IIsWebServer in
		/// IISUtil, so differently cased schema names still count.
		/// </summary>
		private static bool IsWebServerSchema(string schemaClassName)
		{
			return string.Compare(schemaClassName, WEB_SERVER_KEY, true) == 0;
		}
	}
}
