/*
 * Read-only record of one site's display name, numeric metabase index and state, all set once in
 * the constructor; IIS.GetWebSites fills an IISWebSiteInfoCollection with these.
 */
using System;

namespace Norvovio.Utilities
{
	public class IISWebSiteInfo
	{
		#region Private Variables
		private string _name;
		private int _index;
		private IISWebSiteStates _state;
		#endregion

		#region Constructor
		public IISWebSiteInfo(string name, int index, IISWebSiteStates state)
		{
			_name = name;
			_index = index;
			_state = state;
		}
		#endregion

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public int Index
		{
			get
			{
				return _index;
			}
		}

		public IISWebSiteStates State
		{
			get
			{
				return _state;
			}
		}
	}
}
