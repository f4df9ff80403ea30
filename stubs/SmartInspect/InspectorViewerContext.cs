// Stand-in for the Gurock SmartInspect logging library: "key = value" lines gathered under group headings.
namespace Gurock.SmartInspect
{
	public class InspectorViewerContext : ValueListViewerContext
	{
		/// <summary>
		/// Writes a "[group]" heading; the key/value lines that follow belong to it.
		/// </summary>
		public void StartGroup(string group)
		{
			Data.Append('[').Append(group).Append("]\n");
		}
	}
}
