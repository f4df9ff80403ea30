/*
 * Periodic ActionTimer job, constructed with 10000, that publishes the publicly writable
 * ThreadsCount to the Hud watch as MsgHandlerThreadsCount.
 */
namespace CalsaLia
{
	using Common;

	using ZenreVex.Common;

	public class ReceivedMsgThreadsLogger : ActionTimer
	{
		public int ThreadsCount;

		public ReceivedMsgThreadsLogger() : base(10000)
		{
		}

		public override void Action()
		{
			LogSessions.Hud.WatchInt("MsgHandlerThreadsCount", ThreadsCount);
		}
	}
}
