/*
 * Turns a finished live hand into hand-history text and passes it on. The converter produces the
 * text, which is then logged to the session, saved through the hands saver and handed to the
 * auto-import service, in that order.
 */
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using CalsaLiaLive.LiveActions;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class LiveHhHelper
	{
		private readonly IHandToHhConverter converter;

		private readonly ILiveHandsSaver liveHandsSaver;

		private readonly LiveAutoImportService _liveAutoImportService;

		private readonly Session session;

		private object sync;

		public LiveHhHelper(IHandToHhConverter converter, ILiveHandsSaver liveHandsSaver, LiveAutoImportService liveAutoImportService, Session session)
		{
			this.converter = converter;
			this.liveHandsSaver = liveHandsSaver;
			this._liveAutoImportService = liveAutoImportService;
			this.session = session;
			this.sync = new object();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AutoImportHh(Hand hand)
		{
			if (hand == null)
			{
				throw new ArgumentNullException("hand");
			}
			try
			{
				// The lock makes calls on one instance run one at a time, so the conversion,
				// saving and import of two hands never interleave.
				lock (this.sync)
				{
					// Any of the four dependencies may be null and is then skipped. A null text
					// means nothing is logged, saved or imported.
					string text = this.converter?.Convert(hand);
					if (text != null)
					{
						this.session?.LogString(string.Format("HH #{0}", hand.GameNumber), text);
						this.liveHandsSaver?.SaveLiveHh(text, hand.DatePlayed, hand.TableName, hand.Room.ToString());
						this._liveAutoImportService?.ImportLiveHand(text, hand);
					}
				}
			}
			catch (Exception ex)
			{
				// A null hand throws before the try and reaches the caller. Any failure inside is
				// only logged here with the game number, so one bad hand does not stop the caller.
				LogSessions.Live.LogException("Failed to import live hh for hand #" + hand.GameNumber, ex);
			}
		}
	}
}
