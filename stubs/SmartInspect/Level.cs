// Stand-in for the Gurock SmartInspect logging library: the log levels, lowest first.
namespace Gurock.SmartInspect
{
	/// <summary>
	/// Severity of a log entry. A session writes an entry only when its level is at least the
	/// session's Level.
	/// </summary>
	public enum Level
	{
		Debug,
		Verbose,
		Message,
		Warning,
		Error,
		Fatal
	}
}
