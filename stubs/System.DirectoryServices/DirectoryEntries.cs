// Stand-in for the IIS metabase, reached through ADSI (System.DirectoryServices), on machines
// without IIS: the child keys of a metabase key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	public class DirectoryEntries : IEnumerable
	{
		private DirectoryEntry _parent;

		internal DirectoryEntries(DirectoryEntry parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// The new child is written by its CommitChanges.
		/// </summary>
		public DirectoryEntry Add(string name, string schemaClassName)
		{
			return new DirectoryEntry(_parent.Path + "/" + name, schemaClassName);
		}

		public IEnumerator GetEnumerator()
		{
			List<DirectoryEntry> children = new List<DirectoryEntry>();
			foreach (XElement child in _parent.Key(Metabase.Load()).Elements("Key"))
				children.Add(new DirectoryEntry(_parent.Path + "/" + (string)child.Attribute("Name")));
			return children.GetEnumerator();
		}
	}
}
