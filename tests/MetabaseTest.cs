using System;
using System.DirectoryServices;
using System.IO;
using Xunit;

// every test sets the process's IIS_METABASE, so none may run beside another
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IIsAdmin.Tests
{
	/// <summary>
	/// Gives each test a metabase file of its own, empty at first, and no display, so that an error
	/// box fails the test instead of opening.
	/// </summary>
	public abstract class MetabaseTest : IDisposable
	{
		protected const string W3SvcPath = "IIS://localhost/W3SVC";
		private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

		protected MetabaseTest()
		{
			Environment.SetEnvironmentVariable("IIS_METABASE", _file);
			Environment.SetEnvironmentVariable("DISPLAY", null);
		}

		public void Dispose()
		{
			File.Delete(_file);
		}

		protected static void AddSite(int id, string name, int state, string bindings)
		{
			DirectoryEntry site = (DirectoryEntry)new DirectoryEntry(W3SvcPath).Invoke("Create", "IIsWebServer", id);
			site.Invoke("Put", "ServerComment", name);
			site.Invoke("Put", "ServerState", state);
			site.Invoke("Put", "ServerBindings", bindings);
			site.Invoke("SetInfo");
		}

		protected static void AddKey(string name, string schemaClassName)
		{
			new DirectoryEntry(W3SvcPath).Children.Add(name, schemaClassName).CommitChanges();
		}

		protected static object Get(string path, string property)
		{
			return new DirectoryEntry(W3SvcPath + path).Invoke("Get", property);
		}

		protected static int SiteCount()
		{
			int count = 0;
			foreach (DirectoryEntry entry in new DirectoryEntry(W3SvcPath).Children)
				if (entry.SchemaClassName == "IIsWebServer")
					count++;
			return count;
		}
	}
}
