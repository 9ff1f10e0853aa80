using System;

namespace Norvovio.Utilities
{
	public class Startup 
	{
		/// <summary>
		/// Windows Forms and its dialogs need a single-threaded apartment thread.
		/// </summary>
		[STAThread]
		public static void Main(string[] args) 
		{ 
			IIS.GetWebSites();
			System.Windows.Forms.Application.Run(new IISAdminWindow());
		}
	}
}
