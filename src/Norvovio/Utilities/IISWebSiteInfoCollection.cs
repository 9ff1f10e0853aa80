/*
 * Typed list of IISWebSiteInfo in which Index acts as a unique key: Add throws on a duplicate
 * index, and Contains, Remove and the indexer all compare by Index rather than by reference.
 */
using System;
using System.Collections;

namespace Norvovio.Utilities
{
	public class IISWebSiteInfoCollection : System.Collections.CollectionBase 
	{
		public IISWebSiteInfoCollection()
		{
		}

		public void Add(IISWebSiteInfo site)
		{
			if (Contains(site))
			{
				throw new ArgumentException(string.Format("A web site with the ID '{0}' already exists in the collection", site.Index));
			}
			InnerList.Add(site);
		}

		public void Remove(IISWebSiteInfo site)
		{
			if (Contains(site))
			{
				InnerList.Remove(this[site.Index]);
			}
		}

		public bool Contains(IISWebSiteInfo site)
		{
			if (site == null)
			{
				throw new ArgumentNullException("site", "The site parameter must not be null.");
			}

			foreach (IISWebSiteInfo current in InnerList)
			{
				if (current.Index == site.Index)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Looks up by site Index, not by list position, and returns null when nothing matches;
		/// with indexes 1 and 5 stored, this[5] returns the second entry.
		/// </summary>
		public IISWebSiteInfo this[int index]
		{
			get
			{
				foreach (IISWebSiteInfo current in InnerList)
				{
					if (current.Index == index)
					{
						return current;
					}
				}

				return null;
			}
		}
	}
}
