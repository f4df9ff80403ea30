namespace CalsaLia
{
	using System.Diagnostics;

	using Common;

	using ZenreVex.Common;

	/// <summary>
	/// Writes each full garbage collection that GCNotifier reports to the main log, with how long
	/// it took from its approach to its end.
	/// </summary>
	public class GCLogger : IGCNotifierObserver
	{
		private readonly Stopwatch _stopwatch = new Stopwatch();

		public void OnFullGCApproach()
		{
			_stopwatch.Restart();
			LogSessions.Main.LogMessage("Full GC approaching");
		}

		public void OnFullGCCompleted()
		{
			_stopwatch.Stop();
			LogSessions.Main.LogMessage($"Full GC completed in {_stopwatch.ElapsedMilliseconds} ms");
		}
	}
}
