using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace IIsAdmin.Tests
{
	public class IIsAdministratorTests : MetabaseTest
	{
		private const int Started = 2;
		private const int Stopped = 4;

		[Fact]
		public void ListsTheWebSitesAndTheActiveOne()
		{
			AddSite(1, "Default Web Site", Stopped, ":80:");
			AddKey("Filters", "IIsFilters");
			AddSite(3, "Intranet", Started, ":8080:");

			using (IIsAdministrator administrator = new IIsAdministrator())
			{
				// WebSites is read by position while Index carries the site number: position 0 is
				// site 1, position 1 is site 3, and the Filters key is left out.
				Assert.Equal(2, administrator.WebSites.Count);
				Assert.Equal("Default Web Site", administrator.WebSites[0].Name);
				Assert.Equal(1, administrator.WebSites[0].Index);
				Assert.Equal(IIsWebSiteStates.Stopped, administrator.WebSites[0].State);
				Assert.Equal("Intranet", administrator.WebSites[1].Name);
				Assert.Equal(3, administrator.WebSites[1].Index);
				Assert.Equal(IIsWebSiteStates.Started, administrator.WebSites[1].State);
				// Site 3 is the only one seeded with state 2, so it must be the active one.
				Assert.Equal(3, administrator.WebSites.ActiveWebSite.Index);
			}
		}

		[Fact]
		public void StartsAndStopsASiteWithEvents()
		{
			AddSite(1, "Default Web Site", Stopped, ":80:");
			using (IIsAdministrator administrator = new IIsAdministrator())
			{
				List<string> raised = new List<string>();
				administrator.WebSiteStarted += delegate(object sender, IIsWebSiteEventArgs e) { raised.Add("started " + e.WebSite.Index); };
				administrator.WebSiteStopped += delegate(object sender, IIsWebSiteEventArgs e) { raised.Add("stopped " + e.WebSite.Index); };
				IIsWebSite site = administrator.WebSites[0];

				site.Start();
				Assert.Equal(IIsWebSiteStates.Started, site.State);
				site.Stop();
				Assert.Equal(IIsWebSiteStates.Stopped, site.State);
				// Each event is expected once, in call order, carrying the index of the site that
				// changed.
				Assert.Equal(new string[] {"started 1", "stopped 1"}, raised);
			}
		}

		[Fact]
		public void CreatesAStoppedSiteAndRestartsTheActiveOneOnTheSamePort()
		{
			AddSite(1, "Default Web Site", Stopped, ":80:");
			AddSite(4, "Intranet", Started, ":8080:");

			IIsWebSite site = IIsAdministrator.CreateWebSite("Shop", "/srv/shop", 8080);

			// With sites 1 and 4 present, the new index is expected to be one past the highest.
			Assert.Equal(5, site.Index);
			Assert.Equal("Shop", site.Name);
			Assert.Equal(IIsWebSiteStates.Stopped, site.State);
			Assert.Equal(":8080:", Get("/5", "ServerBindings"));
			Assert.Equal("/srv/shop", Get("/5/Root", "Path"));
			// Site 4 must still be started even though the new site shares its bindings :8080:,
			// which works because the new site is left stopped.
			Assert.Equal(Started, Get("/4", "ServerState"));
		}

		[Fact]
		public void CreatesTheSecondIndexInAnEmptyMetabaseAndStartsNothing()
		{
			IIsWebSite site = IIsAdministrator.CreateWebSite("Shop", "/srv/shop", 80);

			// With no sites at all, the first index handed out is expected to be 2, not 1.
			Assert.Equal(2, site.Index);
			Assert.Equal(IIsWebSiteStates.Stopped, site.State);
		}

		[Theory]
		[InlineData(null, "/srv/shop", 80)]
		[InlineData("", "/srv/shop", 80)]
		[InlineData("Shop", "", 80)]
		[InlineData("Shop", "/srv/shop", -1)]
		public void CreateRejectsAMissingNameOrDirectoryAndANegativePort(string name, string homeDirectory, int port)
		{
			Assert.Throws<ArgumentException>(() => IIsAdministrator.CreateWebSite(name, homeDirectory, port));
			Assert.Equal(0, SiteCount());
		}

		[Fact]
		public void DeletesASite()
		{
			AddSite(1, "Default Web Site", Stopped, ":80:");
			AddSite(2, "Intranet", Started, ":8080:");
			using (IIsAdministrator administrator = new IIsAdministrator())
			{
				// Position 1 is site 2, so site 1 must be the one left.
				administrator.WebSites[1].Delete();
				administrator.RefreshWebSites();

				Assert.Equal(1, ((IIsWebSite)Assert.Single(administrator.WebSites)).Index);
			}
		}

		[Fact]
		public void RestartsIIsThroughItsStandIn()
		{
			InStubs(IIsAdministrator.RestartIIs);
		}

		[Fact]
		public void OpensTheConsoleThroughItsStandIn()
		{
			InStubs(IIsAdministrator.OpenIIsManagementConsole);
		}

		/// <summary>
		/// Runs from stubs/, as the README starts the program; a failure shows an error box, which
		/// throws with no display.
		/// </summary>
		private static void InStubs(Action action)
		{
			// The working directory is shared by the whole process, so it is restored in finally
			// even when the action throws, keeping later tests in their own directory.
			string workingDirectory = Directory.GetCurrentDirectory();
			// The stubs folder is found four levels above the test assembly's directory.
			Directory.SetCurrentDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
			try
			{
				action();
			}
			finally
			{
				Directory.SetCurrentDirectory(workingDirectory);
			}
		}
	}
}
