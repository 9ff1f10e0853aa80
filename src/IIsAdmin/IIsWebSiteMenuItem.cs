using System;
using System.Windows.Forms;

namespace IIsAdmin
{
	/// <summary>
	/// Represents a web server item in a UI control.
	/// </summary>
	public class IIsWebSiteMenuItem : MenuItem
	{
		private IIsWebSite _site;

		public IIsWebSiteMenuItem(IIsWebSite site, EventHandler onClick) : base(site.Name, onClick)
		{
			_site = site;
		}

		public IIsWebSite WebSite
		{
			get
			{
				return _site;
			}
		}
	}
}
