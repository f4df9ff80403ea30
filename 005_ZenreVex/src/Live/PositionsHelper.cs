/*
 * Assigns poker positions to a list of seated players, starting from the dealer seat and going to
 * the left around the table. FindSeat looks up the player for each seat number visited.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public static class PositionsHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void FillPositions<T>(this IList<T> seats, int dealerSeatNmb, bool hasStraddle, int tableSize) where T : IDefinePosition
		{
			if (dealerSeatNmb < 0)
			{
				throw new ArgumentOutOfRangeException("dealerSeatNmb");
			}
			// A straddle needs at least three players, so heads-up with a straddle is rejected.
			if (hasStraddle && seats.Count == 2)
			{
				throw new ArgumentException("Two players can't be in a hand with straddle");
			}
			IDefinePosition dealer = seats.FindSeat(dealerSeatNmb);
			// Heads-up, the dealer takes the small blind and the other player the big blind, so no
			// one is given the button position.
			if (seats.Count == 2)
			{
				dealer.Position = Positions.SB;
				T t = seats.First((T x) => x.SeatNmb != dealerSeatNmb);
				t.Position = Positions.BB;
				return;
			}
			dealer.Position = Positions.BTN;
			Positions next = Positions.SB;
			// Seats are walked from the one after the dealer round to the one before it, wrapping
			// past tableSize. For dealer 5 on a 6-seat table the order is 6, 1, 2, 3, 4. Empty
			// seats are skipped and do not advance the position.
			for (int i = 1; i < tableSize; i++)
			{
				int num = dealerSeatNmb + i;
				if (num > tableSize)
				{
					num -= tableSize;
				}
				IDefinePosition definePosition = seats.FindSeat(num);
				if (definePosition != null)
				{
					definePosition.Position = next;
					next = next.GetNextPositionToTheLeft(seats.Count, hasStraddle);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IDefinePosition FindSeat<T>(this IList<T> seats, int seatNmb) where T : IDefinePosition
		{
			IDefinePosition definePosition = seats.FirstOrDefault((T x) => x.SeatNmb == seatNmb);
			if (definePosition != null)
			{
				return definePosition;
			}
			return null;
		}
	}
}
