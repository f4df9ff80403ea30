// Stand-in for the Gurock SmartInspect logging library: a free-text body for a custom log entry.
namespace Gurock.SmartInspect
{
	public class DataViewerContext : ViewerContext
	{
		/// <summary>
		/// Replaces whatever was collected with the given text.
		/// </summary>
		public void LoadFromText(string text)
		{
			Data.Clear();
			Data.Append(text);
		}

		public void AppendText(string text)
		{
			Data.Append(text);
		}

		public void AppendLine(string line)
		{
			Data.Append(line).Append('\n');
		}
	}
}
