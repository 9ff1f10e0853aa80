/*
 * Checks rules that need no seeded metabase: what IsNumeric accepts, and how IIsWebSiteCollection
 * treats duplicates, null and removal.
 */
using System;
using System.DirectoryServices;
using Xunit;

namespace IIsAdmin.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// An empty string counts as numeric, while a minus sign, a letter or a second decimal
		/// point does not.
		/// </summary>
		[Theory]
		[InlineData("8080", true)]
		[InlineData("80.5", true)]
		[InlineData("", true)]
		[InlineData("8.0.0", false)]
		[InlineData("-1", false)]
		[InlineData("8x", false)]
		public void IsNumericTakesDigitsWithAtMostOneDecimalPoint(string expression, bool numeric)
		{
			Assert.Equal(numeric, ExceptionUtilities.IsNumeric(expression));
		}

		[Fact]
		public void WebSiteCollectionRejectsADuplicateIndexAndNull()
		{
			IIsWebSiteCollection sites = new IIsWebSiteCollection();
			sites.Add(IIsWebSite.FromDirectoryEntry(new DirectoryEntry("IIS://localhost/W3SVC/3")));

			// Two separate entries with the same path give the same index, so the second Add is
			// refused by index, not by reference.
			Assert.Throws<ArgumentException>(() => sites.Add(IIsWebSite.FromDirectoryEntry(new DirectoryEntry("IIS://localhost/W3SVC/3"))));
			Assert.Throws<ArgumentNullException>(() => sites.Add(null));
			Assert.Single(sites);
		}

		[Fact]
		public void WebSiteCollectionRemovesTheStoredSiteWithTheSameIndex()
		{
			IIsWebSiteCollection sites = new IIsWebSiteCollection();
			sites.Add(IIsWebSite.FromDirectoryEntry(new DirectoryEntry("IIS://localhost/W3SVC/3")));

			// A different object with index 3 removes the stored one.
			sites.Remove(IIsWebSite.FromDirectoryEntry(new DirectoryEntry("IIS://localhost/W3SVC/3")));

			Assert.Empty(sites);
		}
	}
}
