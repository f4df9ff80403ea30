/*
 * Picks the title check for a room: both PokerStars variants get the PokerStars check, and all
 * other rooms accept any title.
 */
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class VerifyTableTitleProvider
	{
		/// <summary>
		/// Returns a new instance on each call.
		/// </summary>
		public static IVerifyTableTitle Get(Rooms room)
		{
			switch (room)
			{
				case Rooms.PokerStars:
				case Rooms.PokerStarsEs:
					return new VerifyTableTitlePs();
				default:
					return  new VerifyTableTitleAlwaysTrue();
			}
		}
	}
}
