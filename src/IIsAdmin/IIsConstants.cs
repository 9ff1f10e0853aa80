namespace IIsAdmin
{
	/// <summary>
	/// Constant names and paths used to administer IIs
	/// </summary>
	public class IIsConstants
	{
		public const string IIsWebServerName		= "IIsWebServer";
		/// <summary>
		/// ADSI path to the local web service metabase; site entries are its numbered children.
		/// </summary>
		public const string IIsW3SvcPath			= "IIS://localhost/W3SVC";
		/// <summary>
		/// Relative to the system folder; combined with it at runtime.
		/// </summary>
		public const string IIsMmcConsolePath		= @"inetsrv\iis.msc";
		public const string IIsResetPath			= "iisreset.exe";
		public const string DefaultRootDirectory	= @"C:\Inetpub\wwwroot\"; 
	}
}
