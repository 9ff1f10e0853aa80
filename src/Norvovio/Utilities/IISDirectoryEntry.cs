/*
 * Subclass of DirectoryEntry that adds only a parameterless constructor.
 */
using System.DirectoryServices;

namespace Norvovio.Utilities
{
	public class IISDirectoryEntry : DirectoryEntry
	{
		public IISDirectoryEntry()
		{
		}
	}
}
