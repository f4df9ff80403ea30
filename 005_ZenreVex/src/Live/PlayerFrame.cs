/*
 * Holds one player's state at a point in a hand: the chips left behind, the chips put in on the
 * current street, the last action overall and on the street, the cards, and the results once they
 * are known. The typed action properties read a LiveActionType field only when it is known, and
 * mark it known when written. IsFolded builds on them.
 */
using CalsaLiaLive;
using PacketDotNet;
using ZenreVex.Poker;


using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class PlayerFrame
	{
		public PlayerInfo Player;
		public double Stacksize;
		public double BetAmount;
		public LiveActionType LastAction;
		public LiveActionType LastActionOnStreet;
		public IPocketCards PocketCards;
		public double? PotWon;
		public double? ReturnedBet;

		/// <summary>
		/// Gives the stack with any pot won taken back out. For example, Stacksize 150 and PotWon
		/// 40 give 110, and a null PotWon returns the stack unchanged.
		/// </summary>
		public double StacksizeExceptPotWon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (PotWon == null)
				{
					return Stacksize;
				}
				return Stacksize - PotWon.Value;
			}
		}

        public ZenreVex.Poker.ActionTypes? LastActionType
        {
	        [MethodImpl(MethodImplOptions.NoInlining)]
	        get
            {
                // Reading before an action is recorded throws, so callers must record an action or
                // check IsKnown first.
                if (!LastAction.IsKnown)
                {
                    throw new InvalidOperationException("LastActionType is not known");
                }
                return LastAction.ActionType;
            }
	        [MethodImpl(MethodImplOptions.NoInlining)]
	        set
            {
                // Writing marks the action known and clears the undefined-bet-or-raise flag, so
                // the getter then returns the new value.
                LastAction.IsKnown = true;
                LastAction.IsUndefinedAmongBetRaise = false;
                LastAction.ActionType = value;
            }
        }

        public ZenreVex.Poker.ActionTypes? LastActionOnStreetType
        {
	        [MethodImpl(MethodImplOptions.NoInlining)]
	        get
            {
                if (!LastActionOnStreet.IsKnown)
                {
                    throw new InvalidOperationException("LastActionOnStreetType is not known");
                }
                return LastActionOnStreet.ActionType;
            }
	        [MethodImpl(MethodImplOptions.NoInlining)]
	        set
            {
                LastActionOnStreet.IsKnown = true;
                LastActionOnStreet.IsUndefinedAmongBetRaise = false;
                LastActionOnStreet.ActionType = value;
            }
        }

		public bool IsFolded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Goes through LastActionType, so this throws while no last action is known. Only
				// Fold gives true.
				switch (LastActionType)
				{
					case ZenreVex.Poker.ActionTypes.Fold:
						return true;
					case null:
						return false;
					default:
						return false;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerSeatInfoLive ToPlayerSeatInfoLive()
		{
			var x = Player.ToPlayerSeatInfoLive();
			x.Stacksize = Stacksize;
			// Null cards give a null abbreviation.
			x.PocketCards = PocketCards?.AbbreviationAhJs;
			return x;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerFrame Clone()
		{
			// The player info is cloned, but the pocket cards object is shared by reference.
			return new PlayerFrame()
			{
				Player = Player.Clone(),
				Stacksize = Stacksize,
				BetAmount = BetAmount,
				LastActionOnStreet = LastActionOnStreet,
				PocketCards = PocketCards,
				LastAction = LastAction,
				PotWon = PotWon,
				ReturnedBet = ReturnedBet,
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string res = null;
			// Outside verbose mode the main text is skipped, so the result is null or only the
			// returned-bet part.
			if (App.A.IsVerbose)
			{
				res = $"{Player} LastAction:{LastAction.ToString().ToUpper()} on Street:{LastActionOnStreet.ToString().ToUpper()} BetAmount:{BetAmount}  ({Stacksize})";
				// A null PotWon compares as false and is left out.
				if (PotWon > 0)
				{
					res += $" PotWon={PotWon}";
				}
			}
			if (ReturnedBet > 0)
			{
				res += $" ReturnedBet={ReturnedBet}";
			}
			return res;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerFrame()
		{
		}
	}
}
