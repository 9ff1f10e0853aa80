using System;
using System.Threading;
using System.Windows.Forms;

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
			// An exception that nothing catches is shown as on Windows, where Continue goes on;
			// Mono would otherwise end the program without a word to the user.
			Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
			IIS.GetWebSites();
			System.Windows.Forms.Application.Run(new IISAdminWindow());
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort)
				Application.Exit();
		}
	}
}
