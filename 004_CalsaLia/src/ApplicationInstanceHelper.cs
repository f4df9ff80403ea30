namespace CalsaLia
{
	using System.Threading;

	/// <summary>
	/// Keeps one running instance of the program: the first instance holds a named mutex until it
	/// ends.
	/// </summary>
	public static class ApplicationInstanceHelper
	{
		private const string MutexName = @"Global\CalsaLia.SingleInstance";

		private static Mutex _mutex;

		/// <summary>
		/// Takes the mutex, waiting up to timeoutMs for another instance (one that is closing, for
		/// example after an update) to release it. True when another instance still holds it.
		/// </summary>
		public static bool IsAnotherInstanceExisted(int timeoutMs)
		{
			_mutex = new Mutex(false, MutexName);

			try
			{
				return !_mutex.WaitOne(timeoutMs);
			}
			catch (AbandonedMutexException)
			{
				// The other instance ended without releasing it; the mutex is ours now.
				return false;
			}
		}
	}
}
