namespace ZenreVex
{
	/// <summary>
	/// A one-time step run on the first start of a new version (see UpdateFirstRunner): Version is
	/// the key recorded in ConfigUpdates once the step has run.
	/// </summary>
	public interface IUpdateStartupHandler
	{
		string Version { get; }

		void OnUpdatedFirstRun();
	}
}
