// Stand-in for the Gurock SmartInspect logging library: the kind of a custom-context log entry.
namespace Gurock.SmartInspect
{
	public enum LogEntryType
	{
		Error,
		Object,
		Text
	}
}
