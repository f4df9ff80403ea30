/*
 * Snapshot of a hand at one street: the street, the board text and the players' frames, built from
 * a Hand or copied from another frame.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class StreetFrame
	{
		public Streets Street;
		public string Board;
		public PlayerFramesSet PlayerFramesSet;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StreetFrame FromHand(Hand hand)
		{
			StreetFrame streetFrame = new StreetFrame();
			// The snapshot takes the hand's last street, so it describes the hand as it stands
			// now.
			streetFrame.Street = hand.LastStreet;
			streetFrame.Board = hand.Board;
			streetFrame.PlayerFramesSet = PlayerFramesSet.FromHand(hand);
			return streetFrame;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreetFrame Clone()
		{
			StreetFrame streetFrame = new StreetFrame();
			streetFrame.Street = this.Street;
			// The player frames are copied through their own Clone rather than shared; the board
			// string is immutable, so sharing it is harmless.
			streetFrame.PlayerFramesSet = this.PlayerFramesSet.Clone();
			streetFrame.Board = this.Board;
			return streetFrame;
		}
	}
}
