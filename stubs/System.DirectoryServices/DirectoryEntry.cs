// Stand-in for the IIS metabase, reached through ADSI (System.DirectoryServices), on machines
// without IIS: an entry is a key of the metabase file that Metabase reads and writes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// A metabase key by its path. Put and the Properties collection keep their changes until
	/// SetInfo or CommitChanges writes them; start, stop, Create's child and Delete act on the file.
	/// </summary>
	public class DirectoryEntry : Component
	{
		private string _path;
		// the schema class of a key that Create or Children.Add made and that is not yet committed
		private string _newSchemaClassName;
		private Dictionary<string, List<object>> _changes =
			new Dictionary<string, List<object>>(StringComparer.OrdinalIgnoreCase);

		#region Constructors

		public DirectoryEntry()
		{
		}

		public DirectoryEntry(string path)
		{
			_path = path;
		}

		internal DirectoryEntry(string path, string newSchemaClassName)
		{
			_path = path;
			_newSchemaClassName = newSchemaClassName;
		}

		#endregion

		#region Properties

		public string Path
		{
			get { return _path; }
		}

		public string Name
		{
			get
			{
				string[] names = Metabase.Split(_path);
				return names.Length == 0 ? "localhost" : names[names.Length - 1];
			}
		}

		public string SchemaClassName
		{
			get { return _newSchemaClassName ?? (string)Key(Metabase.Load()).Attribute("Class"); }
		}

		public DirectoryEntry Parent
		{
			get
			{
				if (Metabase.Split(_path).Length == 0)
					throw new InvalidOperationException(_path + " is the top of the metabase and has no parent.");
				string path = _path.TrimEnd('/');
				return new DirectoryEntry(path.Substring(0, path.LastIndexOf('/')));
			}
		}

		public DirectoryEntries Children
		{
			get { return new DirectoryEntries(this); }
		}

		public PropertyCollection Properties
		{
			get { return new PropertyCollection(this); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Calls a method of the metabase key; names are matched without regard to case, as ADSI does.
		/// </summary>
		public object Invoke(string methodName, params object[] args)
		{
			if (args == null)
				args = new object[0];
			switch (methodName.ToLowerInvariant())
			{
				case "get":
					Require(methodName, args, 1);
					List<object> values = GetValues(Convert.ToString(args[0]));
					if (values.Count == 0)
						throw new InvalidOperationException("The property " + args[0] + " is not set on " + _path);
					return values.Count == 1 ? values[0] : values.ToArray();
				case "put":
					Require(methodName, args, 2);
					_changes[Convert.ToString(args[0])] = new List<object>(new object[] {args[1]});
					return null;
				case "setinfo":
					CommitChanges();
					return null;
				case "create":
					Require(methodName, args, 2);
					string name = Convert.ToString(args[1]);
					if (Metabase.Child(Key(Metabase.Load()), name) != null)
						throw new InvalidOperationException(_path + "/" + name + " already exists.");
					return new DirectoryEntry(_path + "/" + name, Convert.ToString(args[0]));
				case "delete":
					Require(methodName, args, 2);
					return Delete(Convert.ToString(args[0]), Convert.ToString(args[1]));
				case "start":
					return SetServerState(2);
				case "stop":
					return SetServerState(4);
				default:
					throw new NotSupportedException("The IIS stand-in has no method " + methodName + " on " + _path);
			}
		}

		/// <summary>
		/// Writes the changes, creating the key first where Create or Children.Add made it.
		/// </summary>
		public void CommitChanges()
		{
			XDocument document = Metabase.Load();
			XElement key;
			if (_newSchemaClassName != null)
			{
				string[] names = Metabase.Split(_path);
				XElement parent = Metabase.Find(document, names, names.Length - 1);
				if (parent == null)
					throw new InvalidOperationException("The metabase has no parent key for " + _path);
				if (Metabase.Child(parent, Name) != null)
					throw new InvalidOperationException(_path + " already exists.");
				key = new XElement("Key", new XAttribute("Name", Name), new XAttribute("Class", _newSchemaClassName));
				parent.Add(key);
			}
			else
				key = Key(document);
			foreach (KeyValuePair<string, List<object>> change in _changes)
				Metabase.Write(key, change.Key, change.Value);
			Metabase.Save(document);
			_changes.Clear();
			_newSchemaClassName = null;
		}

		#endregion

		#region Internal Methods

		internal XElement Key(XDocument document)
		{
			string[] names = Metabase.Split(_path);
			XElement key = _newSchemaClassName == null ? Metabase.Find(document, names, names.Length) : null;
			if (key == null)
				throw new InvalidOperationException("The metabase has no key " + _path);
			return key;
		}

		/// <summary>
		/// The values as this entry sees them: its own changes, else what the metabase holds.
		/// </summary>
		internal List<object> GetValues(string property)
		{
			List<object> values;
			if (_changes.TryGetValue(property, out values))
				return values;
			if (_newSchemaClassName != null)
				return new List<object>();
			return Metabase.Read(Key(Metabase.Load()), property);
		}

		/// <summary>
		/// Setting the value just past the last one adds it.
		/// </summary>
		internal void SetValue(string property, int index, object value)
		{
			List<object> values = new List<object>(GetValues(property));
			if (index == values.Count)
				values.Add(value);
			else
				values[index] = value;
			_changes[property] = values;
		}

		private static void Require(string methodName, object[] args, int count)
		{
			if (args.Length != count)
				throw new ArgumentException(methodName + " takes " + count + " arguments, not " + args.Length);
		}

		private object Delete(string schemaClassName, string name)
		{
			XDocument document = Metabase.Load();
			XElement child = Metabase.Child(Key(document), name);
			if (child == null || string.Compare((string)child.Attribute("Class"), schemaClassName, true) != 0)
				throw new InvalidOperationException("The metabase has no " + schemaClassName + " " + name + " below " + _path);
			child.Remove();
			Metabase.Save(document);
			return null;
		}

		/// <summary>
		/// A site starts only while no other started site beside it has the same ServerBindings.
		/// </summary>
		private object SetServerState(int state)
		{
			XDocument document = Metabase.Load();
			XElement key = Key(document);
			string bindings = string.Join(" ", Metabase.Read(key, "ServerBindings"));
			if (state == 2)
				foreach (XElement other in key.Parent.Elements("Key"))
					if (other != key && ServerState(other) == 2 &&
						string.Join(" ", Metabase.Read(other, "ServerBindings")) == bindings)
						throw new InvalidOperationException(_path + " cannot start: the started site " +
							(string)other.Attribute("Name") + " has the same bindings " + bindings);
			Metabase.Write(key, "ServerState", new List<object>(new object[] {state}));
			Metabase.Save(document);
			return null;
		}

		private static int ServerState(XElement key)
		{
			List<object> values = Metabase.Read(key, "ServerState");
			return values.Count == 0 ? 0 : Convert.ToInt32(values[0]);
		}

		#endregion
	}
}
