using System;
using System.Collections;
using System.DirectoryServices;

namespace IIsAdmin
{
	/// <summary>
	/// Represents a collection of web sites running on IIS.
	/// </summary>
	/// <remarks>
	/// The IIsWebSiteCollection contains a collection of IIsWebSite objects.  An instance of the IIsWebSiteCollection
	/// class is returned by the IIsAdministrator.WebSites property.
	/// </remarks>
	public class IIsWebSiteCollection : CollectionBase, IDisposable
	{
		private bool _disposed = false;

		#region Collection Events
		
		private IIsWebSiteEventHandler _webSiteStarted;
		public event IIsWebSiteEventHandler WebSiteStarted
		{
			add
			{
				_webSiteStarted += value;
			}
			remove
			{
				_webSiteStarted -= value;
			}
		}
		
		private IIsWebSiteEventHandler _webSiteStopped;
		public event IIsWebSiteEventHandler WebSiteStopped
		{
			add
			{
				_webSiteStopped += value;
			}
			remove
			{
				_webSiteStopped -= value;
			}
		}

		#endregion

		#region Constructor / Destructor

		public IIsWebSiteCollection()
		{
		}
		#endregion

		#region Internal Collection Methods
		
		/// <summary>
		/// Duplicates are detected by Index, so two entries with the same numeric name cannot both
		/// be added.
		/// </summary>
		public void Add(IIsWebSite site)
		{
			if (this.Contains(site))
				throw new ArgumentException(string.Format("A web site with the ID '{0}' already exists in the collection", site.Index));
			
			// Set delegate handlers
			site.Started += new IIsWebSiteEventHandler(OnWebSiteStarted);
			site.Stopped += new IIsWebSiteEventHandler(OnWebSiteStopped);
			
			// Add web site
			this.InnerList.Add(site);
		}
		
		/// <summary>
		/// Removes the stored site with the same Index, which may be another object than the one
		/// given. Does nothing when no site with that Index is present; the site is not disposed here.
		/// </summary>
		public void Remove(IIsWebSite site)
		{
			if (this.Contains(site))
			{
				// take the stored site, so its handlers are the ones removed
				foreach (IIsWebSite tempSite in this.InnerList)
				{
					if (tempSite.Index == site.Index)
					{
						site = tempSite;
						break;
					}
				}

				// Remove delegate handlers
				site.Started -= new IIsWebSiteEventHandler(OnWebSiteStarted);
				site.Stopped -= new IIsWebSiteEventHandler(OnWebSiteStopped);
			
				// Remove web site
				this.InnerList.Remove(site);
			}
		}

		/// <summary>
		/// Matches on Index, not reference, so a fresh object for the same site counts as
		/// contained.
		/// </summary>
		public bool Contains(IIsWebSite site)
		{
			if (site == null)
				throw new ArgumentNullException("site", "The site parameter must not be null.");
			
			// iterate over items in collection
			foreach (IIsWebSite tempSite in this.InnerList)
			{
				// check index for match
				if (tempSite.Index == site.Index)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Internal Collection Properties

		/// <summary>
		/// Gets the active web site.
		/// </summary>
		public IIsWebSite ActiveWebSite
		{
			// Returns the first Started site in list order, or null; each call queries every
			// site's state from IIS.
			get
			{
				// iterate over site collection
				foreach (IIsWebSite site in this.InnerList)
				{
					// if the web site is active, return it
					if (site.State == IIsWebSiteStates.Started)
					{
						return site;
					}
				}
				return null;
			}
		}
		#endregion

		#region Public Indexers

		public IIsWebSite this[int index]
		{
			get
			{
				// The as cast gives null for a non-IIsWebSite entry; an out-of-range index throws.
				return this.InnerList[index] as IIsWebSite;
			}
		}
		#endregion

		#region Internal Methods

		protected virtual void OnWebSiteStarted(object sender, IIsWebSiteEventArgs e)
		{
			// pass the event up to the creator
			if (_webSiteStarted != null) _webSiteStarted(sender, e);
		}

		protected virtual void OnWebSiteStopped(object sender, IIsWebSiteEventArgs e)
		{
			// pass the event up to the creator
			if (_webSiteStopped != null) _webSiteStopped(sender, e);
		}
		#endregion

		#region Implementation of IDisposable Interface
		
		/// <summary>
		/// Releases resources used by the entire IIsWebSiteCollection instance.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes every site, then clears the list so no disposed site stays reachable through
		/// the indexer.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					foreach (IIsWebSite site in this.InnerList)
					{
						site.Dispose();
					}
					this.InnerList.Clear();
				}
				_disposed = true;
			}
		}
		#endregion

	}
}
