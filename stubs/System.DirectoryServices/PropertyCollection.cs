// Stand-in for the IIS metabase, reached through ADSI (System.DirectoryServices), on machines
// without IIS: the properties of a metabase key, through the entry's own changes.
using System;

namespace System.DirectoryServices
{
	public class PropertyCollection
	{
		private DirectoryEntry _entry;

		internal PropertyCollection(DirectoryEntry entry)
		{
			_entry = entry;
		}

		public PropertyValueCollection this[string propertyName]
		{
			get { return new PropertyValueCollection(_entry, propertyName); }
		}
	}

	/// <summary>
	/// Setting the value at Count, such as [0] of an empty property, adds it.
	/// </summary>
	public class PropertyValueCollection
	{
		private DirectoryEntry _entry;
		private string _propertyName;

		internal PropertyValueCollection(DirectoryEntry entry, string propertyName)
		{
			_entry = entry;
			_propertyName = propertyName;
		}

		public object this[int index]
		{
			get { return _entry.GetValues(_propertyName)[index]; }
			set { _entry.SetValue(_propertyName, index, value); }
		}
	}
}
