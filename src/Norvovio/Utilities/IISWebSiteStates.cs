namespace Norvovio.Utilities
{
	#region Web Site Status Operator
	/// <summary>
	/// An operator that defines the web site state
	/// </summary>
	public enum IISWebSiteStates
	{
		/// <summary>
		/// Operator indicating that the web site is starting up
		/// </summary>
		Starting = 1,
		/// <summary>
		/// Operator indicating that the web site is started
		/// </summary>
		Started,
		/// <summary>
		/// Operator indicating that the web site is shutting down
		/// </summary>
		Stopping,
		/// <summary>
		/// Operator indicating that the web site is stopped
		/// </summary>
		Stopped,
		/// <summary>
		/// Operator indicating that the web site is pausing
		/// </summary>
		Pausing,
		/// <summary>
		/// Operator indicating that the web site is paused
		/// </summary>
		Paused,
		/// <summary>
		/// Operator indicating that the web site is continuing
		/// </summary>
		Continuing
	}
	#endregion Web Site Status Operator
}
