/*
 * Pairs a player with the pocket cards they show, and has no logic of its own.
 */
using CalsaLiaLive;
using PacketDotNet;
using ZenreVex.Poker;


using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class PlayerShowdownLive
	{
		public PlayerInfo Player;
		public IPocketCards PocketCards;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerShowdownLive()
		{
		}
	}
}
