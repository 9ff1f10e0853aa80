/*
 * Runs the main window on an IIsAdministrator that is disposed once the message loop ends.
 */
using System;
using System.Windows.Forms;

namespace IIsAdmin
{
	public class Startup
	{
		[STAThread]
		public static void Main(string[] args)
		{
			using (IIsAdministrator administrator = new IIsAdministrator())
			{
				Application.Run(new IIsMainWindow(administrator));
			}
		}
	}
}
