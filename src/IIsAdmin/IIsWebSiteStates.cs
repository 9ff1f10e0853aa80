namespace IIsAdmin
{
	/// <summary>
	/// The states an IIS web site can be in.
	/// </summary>
	public enum IIsWebSiteStates : int
	{
		Starting = 1,
		Started = 2,
		Stopping = 3,
		Stopped = 4,
		Pausing = 5,
		Paused = 6,
		Continuing = 7
	}
}
