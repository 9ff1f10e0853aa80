// Stand-in for the IIS metabase, reached through ADSI (System.DirectoryServices), on machines
// without IIS. The metabase is an XML file of keys, each with a name, a schema class and properties.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace System.DirectoryServices
{
	/// <summary>
	/// The metabase file: named by the environment variable IIS_METABASE, else metabase.xml in the
	/// working directory. Every call reads the file anew, so what another program wrote is seen.
	/// </summary>
	internal static class Metabase
	{
		private const string LocalMachine = "IIS://localhost";

		private static string FileName
		{
			get { return Environment.GetEnvironmentVariable("IIS_METABASE") ?? "metabase.xml"; }
		}

		/// <summary>
		/// With no file, the metabase holds a web service with no sites.
		/// </summary>
		public static XDocument Load()
		{
			if (!File.Exists(FileName))
				return new XDocument(new XElement("Metabase",
					new XElement("Key", new XAttribute("Name", "W3SVC"), new XAttribute("Class", "IIsWebService"))));
			return XDocument.Load(FileName);
		}

		public static void Save(XDocument document)
		{
			document.Save(FileName);
		}

		/// <summary>
		/// The key names of a path such as IIS://localhost/W3SVC/3/Root.
		/// </summary>
		public static string[] Split(string path)
		{
			if (path == null)
				throw new InvalidOperationException("The DirectoryEntry has no path.");
			if (!path.StartsWith(LocalMachine, StringComparison.OrdinalIgnoreCase) ||
				(path.Length > LocalMachine.Length && path[LocalMachine.Length] != '/'))
				throw new NotSupportedException("The IIS stand-in serves only paths below " + LocalMachine + ", not " + path);
			return path.Substring(LocalMachine.Length).Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>
		/// The key of the first count names, or null where the metabase has none.
		/// </summary>
		public static XElement Find(XDocument document, string[] names, int count)
		{
			XElement key = document.Root;
			for (int i = 0; i < count && key != null; i++)
				key = Child(key, names[i]);
			return key;
		}

		public static XElement Child(XElement key, string name)
		{
			return Named(key.Elements("Key"), name);
		}

		public static List<object> Read(XElement key, string property)
		{
			List<object> values = new List<object>();
			XElement element = Property(key, property);
			if (element != null)
				foreach (XElement value in element.Elements("Value"))
					values.Add(Convert.ChangeType(value.Value, Type.GetType((string)value.Attribute("Type")),
						CultureInfo.InvariantCulture));
			return values;
		}

		public static void Write(XElement key, string property, List<object> values)
		{
			XElement element = Property(key, property);
			if (element != null)
				element.Remove();
			element = new XElement("Property", new XAttribute("Name", property));
			foreach (object value in values)
				element.Add(new XElement("Value", new XAttribute("Type", value.GetType().FullName),
					Convert.ToString(value, CultureInfo.InvariantCulture)));
			key.AddFirst(element);
		}

		private static XElement Property(XElement key, string property)
		{
			return Named(key.Elements("Property"), property);
		}

		/// <summary>
		/// Key and property names are matched without regard to case, as in the metabase.
		/// </summary>
		private static XElement Named(IEnumerable<XElement> elements, string name)
		{
			foreach (XElement element in elements)
				if (string.Compare((string)element.Attribute("Name"), name, true) == 0)
					return element;
			return null;
		}
	}
}
