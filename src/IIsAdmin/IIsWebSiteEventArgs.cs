using System;

namespace IIsAdmin
{
	/// <summary>
	/// Represents an event which is raised by a IIsWebSite instance.
	/// </summary>
	public class IIsWebSiteEventArgs : EventArgs
	{
		protected IIsWebSite _site;
		
		public IIsWebSiteEventArgs(IIsWebSite site)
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
	
	public delegate void IIsWebSiteEventHandler(object sender, IIsWebSiteEventArgs e);
}
