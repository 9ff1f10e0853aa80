using System;
using System.Data;
using Norvovio.Utilities;
using Xunit;

namespace IIsAdmin.Tests
{
	/// <summary>
	/// The older program's IISAdminWindow.NET works through IISUtil.
	/// </summary>
	public class IISUtilTests : MetabaseTest
	{
		[Fact]
		public void GetWebSitesGivesARowForEachSite()
		{
			// Keys are appended in the order added, so W3SVC holds 1, Filters and 3; the
			// IIsFilters key is not a site and must give no row.
			AddSite(1, "Default Web Site", 4, ":80:");
			AddKey("Filters", "IIsFilters");
			AddSite(3, "Intranet", 2, ":8080:");

			DataTable sites = IISUtil.GetWebSites();

			Assert.Equal(2, sites.Rows.Count);
			Assert.Equal(new object[] {"1", "Default Web Site", "Stopped"}, sites.Rows[0].ItemArray);
			Assert.Equal(new object[] {"3", "Intranet", "Started"}, sites.Rows[1].ItemArray);
		}

		[Fact]
		public void IISGetWebSitesGivesEachSiteWithItsState()
		{
			AddSite(1, "Default Web Site", 4, ":80:");
			AddKey("Filters", "IIsFilters");
			AddSite(3, "Intranet", 2, ":8080:");

			// The result is read by site number, not position: Count is 2, yet [3] is read.
			IISWebSiteInfoCollection sites = IIS.GetWebSites();

			Assert.Equal(2, sites.Count);
			Assert.Equal("Default Web Site", sites[1].Name);
			Assert.Equal(IISWebSiteStates.Stopped, sites[1].State);
			Assert.Equal("Intranet", sites[3].Name);
			Assert.Equal(IISWebSiteStates.Started, sites[3].State);
		}

		[Fact]
		public void CreateWebSiteGivesTheNextIndex()
		{
			AddSite(3, "Intranet", 4, ":8080:");

			// With site 3 the highest, the new site is expected to take 4.
			Assert.Equal(4, IISUtil.CreateWebSite("Shop", "/srv/shop", 81));
			Assert.Equal("Shop", Get("/4", "ServerComment"));
			Assert.Equal("/srv/shop", Get("/4/Root", "Path"));
		}

		[Theory]
		[InlineData(null, "/srv/shop", 80)]
		[InlineData("Shop", "", 80)]
		[InlineData("Shop", "/srv/shop", -1)]
		public void CreateWebSiteRejectsAMissingNameOrDirectoryAndANegativePort(string name, string homeDirectory, int port)
		{
			Assert.Throws<ArgumentException>(() => IISUtil.CreateWebSite(name, homeDirectory, port));
			// A count of zero shows the rejected call wrote no site key.
			Assert.Equal(0, SiteCount());
		}

		[Fact]
		public void StartsOneSiteAfterStoppingAll()
		{
			AddSite(1, "Default Web Site", 2, ":80:");
			AddSite(2, "Intranet", 4, ":80:");

			IISUtil.StopAllWebSites();
			Assert.Equal(-1, IISUtil.GetStartedSiteID());
			IISUtil.StartWebSite(2);
			Assert.Equal(2, IISUtil.GetStartedSiteID());
		}

		[Fact]
		public void StopsASite()
		{
			AddSite(1, "Default Web Site", 2, ":80:");

			IISUtil.StopWebSite(1);

			Assert.Equal(4, Get("/1", "ServerState"));
		}

		[Fact]
		public void DeletesASite()
		{
			AddSite(1, "Default Web Site", 4, ":80:");
			AddSite(2, "Intranet", 4, ":8080:");

			IISUtil.DeleteWebSite(2);

			Assert.Equal(1, SiteCount());
			Assert.Equal("1", IISUtil.GetWebSites().Rows[0]["ID"]);
		}
	}
}
