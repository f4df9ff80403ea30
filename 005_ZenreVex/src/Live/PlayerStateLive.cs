/*
 * Holds one player's changing state while a live hand is replayed: stack, current bet, last
 * actions, cards and results. Two factories build it from a PlayerFrame. One is for the start of
 * the hand, where posted blinds are split out of the bet, and one is for later frames, which must
 * carry known actions. ToPlayerInHand converts the state back for hand output. Equals compares
 * amounts within 1E-06, so states built from different sources can be checked against each other.
 * Position and SeatNmb read and write through PlayerInfo, which is how PositionsHelper assigns
 * positions.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
	public class PlayerStateLive : IDefinePosition, IEquatable<PlayerStateLive>
	{
		public PlayerInfo PlayerInfo;
		public double Stacksize;
		public double BetAmount;
		public ActionTypes? LastAction;
		public ActionTypes? LastActionOnStreet;
		public IPocketCards PocketCards;
		public double? PotWon;
		public double? ReturnedBet;
		public double? AmountWon;

		public bool IsFolded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A player counts as folded only when the last recorded action is Fold; an unset
				// action means the player is still in the hand.
				return LastAction.HasValue && LastAction == ActionTypes.Fold;
			}
		}

		public bool IsAllin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Any stack below 0.001 counts as all-in, so tiny remainders left by double
				// arithmetic still count as an empty stack.
				return Stacksize < 0.001;
			}
		}

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Active means the player can still act: neither folded nor all-in.
				return !IsFolded && !IsAllin;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PlayerStateLive FromInitialPlayerFrame(PlayerFrame playerFrame, HandInfo handInfo)
		{
			PlayerStateLive playerStateLive = new PlayerStateLive();
			playerStateLive.PlayerInfo = playerFrame.Player.Clone();
			// For a blind poster only the blind stays as the bet, and the rest of the frame's bet
			// goes back to the stack; anyone else gets the whole bet back. Example: stack 98 and
			// bet 2 with a blind of 1 give stack 99 and bet 1.
			playerStateLive.Stacksize = playerFrame.Stacksize + (playerFrame.Player.IsBlindPoster ? (playerFrame.BetAmount - playerFrame.Player.BlindAmount(handInfo)) : playerFrame.BetAmount);
			playerStateLive.BetAmount = (playerFrame.Player.IsBlindPoster ? playerFrame.Player.BlindAmount(handInfo) : (double)0L);
			playerStateLive.PocketCards = playerFrame.PocketCards;
			playerStateLive.PotWon = playerFrame.PotWon;
			playerStateLive.ReturnedBet = playerFrame.ReturnedBet;
			return playerStateLive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PlayerStateLive FromPlayerFrame(PlayerFrame playerFrame)
		{
			PlayerStateLive playerStateLive = new PlayerStateLive();
			playerStateLive.PlayerInfo = playerFrame.Player.Clone();
			playerStateLive.Stacksize = playerFrame.Stacksize;
			playerStateLive.BetAmount = playerFrame.BetAmount;
			// Unlike the initial factory, later frames must have both actions known; an unknown
			// one throws InvalidOperationException rather than leaving the field null.
			playerStateLive.LastActionOnStreet = (playerFrame.LastActionOnStreet.IsKnown ? playerFrame.LastActionOnStreet.ActionType : throw new InvalidOperationException("PlayerFrame.LastActionOnStreet should be defined"));
			playerStateLive.LastAction = (playerFrame.LastAction.IsKnown ? playerFrame.LastAction.ActionType : throw new InvalidOperationException("PlayerFrame.LastAction should be defined"));
			playerStateLive.PocketCards = playerFrame.PocketCards;
			playerStateLive.PotWon = playerFrame.PotWon;
			playerStateLive.ReturnedBet = playerFrame.ReturnedBet;
			return playerStateLive;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerInHand ToPlayerInHand()
		{
			PlayerInHand playerInHand = this.PlayerInfo.ToPlayerInHand();
			playerInHand.PocketCards = this.PocketCards;
			// Unset results are written as 0 in the output.
			playerInHand.ReturnedBet = this.ReturnedBet ?? (double)0L;
			playerInHand.PotWonAtSd = this.PotWon ?? (double)0L;
			playerInHand.AmountWonInHand = this.AmountWon ?? (double)0L;
			return playerInHand;
		}

		public Positions Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.PlayerInfo.Position;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.PlayerInfo.Position = value;
			}
		}

		public int SeatNmb
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.PlayerInfo.SeatNmb;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.PlayerInfo.SeatNmb = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			string text = string.Format("{0} {1} {2} ({3})", new object[]
			{
				this.PlayerInfo,
				this.LastActionOnStreet.ToString().ToUpper(),
				this.BetAmount,
				this.Stacksize
			});
			// A folded player gets a separate format without the action text, and the all-in and
			// result notes are not added.
			if (this.IsFolded)
			{
				return string.Format("{0} Folded {1} ({2})", this.PlayerInfo, this.BetAmount, this.Stacksize);
			}
			if (this.IsAllin)
			{
				text += " All-In";
			}
			// A null PotWon or ReturnedBet compares as false here, so absent values are left out
			// of the text.
			if (PotWon > (double)0L)
			{
				text += string.Format(" PotWon={0}", PotWon);
			}
			if (ReturnedBet > (double)0L)
			{
				text += string.Format(" ReturnedBet={0}", ReturnedBet);
			}
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(PlayerStateLive other)
		{
			if (other == null)
			{
				return false;
			}
			if (object.ReferenceEquals(this, other))
			{
				return true;
			}
			// All amounts, including the nullable results, must match within 1E-06. Cards match by
			// their AbbreviationAhJs text, so two card objects with the same abbreviation are
			// equal.
			return object.Equals(this.PlayerInfo, other.PlayerInfo) && this.Stacksize.IsAlmostEqual(other.Stacksize, 1E-06) && this.BetAmount.IsAlmostEqual(other.BetAmount, 1E-06) && this.LastAction == other.LastAction && this.LastActionOnStreet == other.LastActionOnStreet && object.Equals(this.PocketCards?.AbbreviationAhJs, other.PocketCards?.AbbreviationAhJs) && this.PotWon.IsAlmostEqual(other.PotWon, 1E-06) && this.ReturnedBet.IsAlmostEqual(other.ReturnedBet, 1E-06);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			if (object.ReferenceEquals(null, obj))
			{
				return false;
			}
			// An object of a derived type is never equal to a PlayerStateLive, because the runtime
			// types must match exactly.
			if (base.GetType() != obj.GetType())
			{
				return false;
			}
			return this.Equals((PlayerStateLive)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Combines the field hashes by multiplying by 397 and XOR-ing, with null references
			// contributing 0.
			return ((((((((this.PlayerInfo != null) ? this.PlayerInfo.GetHashCode() : 0) * 397 ^ this.Stacksize.GetHashCode()) * 397 ^ this.BetAmount.GetHashCode()) * 397 ^ this.LastAction.GetHashCode()) * 397 ^ this.LastActionOnStreet.GetHashCode()) * 397 ^ ((this.PocketCards != null) ? this.PocketCards.GetHashCode() : 0)) * 397 ^ this.PotWon.GetHashCode()) * 397 ^ this.ReturnedBet.GetHashCode();
		}
	}
}
