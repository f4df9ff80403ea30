// Stand-in for the Gurock SmartInspect logging library: the base of the text bodies built for custom log entries.
using System;
using System.Text;

namespace Gurock.SmartInspect
{
	/// <summary>
	/// Collects the text that a custom log entry carries below its title.
	/// </summary>
	public abstract class ViewerContext : IDisposable
	{
		internal readonly StringBuilder Data = new StringBuilder();

		/// <summary>
		/// Drops the collected text.
		/// </summary>
		public void Dispose()
		{
			Data.Clear();
		}
	}
}
