// Stand-in for the Gurock SmartInspect logging library: a body of "key = value" lines for a custom log entry.
namespace Gurock.SmartInspect
{
	public class ValueListViewerContext : ViewerContext
	{
		public void AppendKeyValue(string key, object value)
		{
			Data.Append(key).Append(" = ").Append(value == null ? "null" : value.ToString()).Append('\n');
		}
	}
}
