/*
 * Scores poker hands by turning the app's Card objects into a card string or a 64-bit mask for the
 * HoldemHand evaluator, then wrapping the resulting rank in a PokerHand. GetBest5 and the Omaha
 * methods try every five-card combination and keep the highest rank, which this code treats as the
 * strongest hand. The Omaha paths build each hand from exactly two pocket cards and three board
 * cards. The file also holds a few process-wide static values and the code-behind for a version
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using ClientServerCommon;
using Common;
using ZenreVex.Poker;

namespace ZenreVex
{
	/// <summary>
	/// Holder for the static KeyAnswer; creating an instance gives access to no other data.
	/// </summary>
	public class NetData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NetData()
		{
		}

		/// <summary>
		/// Static, so a single value is shared by all code in the process until it is reassigned.
		/// </summary>
		public static AssymetricOpenedKeyAnswer KeyAnswer;
	}
	/// <summary>
	/// Maps each HoldemHand hand type to the matching PokerHands value; any value not listed throws
	/// ArgumentException.
	/// </summary>
	public static class HoldemHandExtentions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PokerHands ToPokerHands(this HoldemHand.Hand.HandTypes hhtype)
		{
			switch (hhtype)
			{
				case HoldemHand.Hand.HandTypes.HighCard: return PokerHands.HighCard;
				case HoldemHand.Hand.HandTypes.Pair: return PokerHands.Pair;
				case HoldemHand.Hand.HandTypes.TwoPair: return PokerHands.TwoPairs;
				case HoldemHand.Hand.HandTypes.Trips: return PokerHands.ThreeOfAKind;
				case HoldemHand.Hand.HandTypes.Straight: return PokerHands.Straight;
				case HoldemHand.Hand.HandTypes.Flush: return PokerHands.Flush;
				case HoldemHand.Hand.HandTypes.FullHouse: return PokerHands.FullHouse;
				case HoldemHand.Hand.HandTypes.FourOfAKind: return PokerHands.Quads;
				case HoldemHand.Hand.HandTypes.StraightFlush: return PokerHands.StraightFlush;
				default: throw new ArgumentException();
			}
		}
	}
	/// <summary>
	/// Result of an evaluation: the cards, a hand category and the evaluator's numeric Rank, which
	/// is also the only thing CompareTo uses to order hands.
	/// </summary>
	public class PokerHand : IComparable<PokerHand>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PokerHand(IEnumerable<Card> cards, PokerHands type)
		{
			// Cards are stored sorted from high rank to low; cards of equal rank keep their input
			// order.
			Cards = cards.OrderByDescending((Card x) => x.Rank).ToList<Card>();
			Type = type;
		}
		public PokerHands Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public List<Card> Cards
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public uint Rank
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(PokerHand other)
		{
			// Only Rank is compared, so two hands with the same cards but an unset Rank compare as
			// equal.
			return this.Rank.CompareTo(other.Rank);
		}

		/// <summary>
		/// These five fields are filled by Evaluate from the rank value; the fourth and fifth stay
		/// 0 for hands with fewer than four or five cards.
		/// </summary>
		public int TopCardNmb;

		public int SecondCardNmb;

		public int ThirdCardNmb;

		public int FourthCardNmb;

		public int FifthCardNmb;
	}

	public static class PokerHandEvaluator
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PokerHand GetBest5(List<Card> cards)
		{
			// Five or fewer cards are scored as they are; with more, every five-card subset is
			// scored, so seven cards give 21 evaluations.
			bool flag = cards.Count <= 5;
			PokerHand result;
			if (flag)
			{
				result = PokerHandEvaluator.Evaluate(cards);
			}
			else
			{
				result = PokerHandEvaluator.MaxRankValue(
					from c in cards.GetCombo(5).Cast<List<Card>>()
					select PokerHandEvaluator.Evaluate(c));
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PokerHand GetBest5Omaha(List<Card> heroCards, List<Card> boardCards)
		{
			return PokerHandEvaluator.MaxRankValue(from c in PokerHandEvaluator.GetCombo5OmahaCards(heroCards, boardCards)
				select PokerHandEvaluator.Evaluate(c));
		}

		/// <summary>
		/// Yields every pairing of a two-card pocket subset with a three-card board subset, for
		/// example 6 × 10 = 60 lists for four pocket and five board cards.
		/// </summary>
		private static IEnumerable<List<Card>> GetCombo5OmahaCards(List<Card> heroCards, List<Card> boardCards)
		{
			foreach (Card[] heroCombo in heroCards.GetCombo2<Card>())
			{
				foreach (Card[] boardCombo in boardCards.GetCombo3<Card>())
				{
					// Union drops cards that count as equal, so a card held in both lists leaves a
					// shorter hand.
					yield return heroCombo.Union(boardCombo).ToList<Card>();
				}
			}
		}

		/// <summary>
		/// Mask form of the Omaha search; returns 0 if no pocket pair or board triple is produced.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint EvaluateRankOmaha(this List<ulong> pocketCardsMasks, List<ulong> boardCardsMasks)
		{
			uint num = 0u;
			foreach (ulong num2 in pocketCardsMasks.GetCombo2Mask())
			{
				foreach (ulong num3 in boardCardsMasks.GetCombo3Mask())
				{
					// OR-ing the two masks gives one five-card hand, because each card owns a
					// single bit.
					uint num4 = HoldemHand.Hand.Evaluate(num2 | num3);
					bool flag = num4 > num;
					if (flag)
					{
						num = num4;
					}
				}
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint EvaluateRankOmaha(List<Card> heroCards, List<Card> boardCards)
		{
			uint num = 0u;
			foreach (Card[] cards in heroCards.GetCombo2<Card>())
			{
				foreach (Card[] a in boardCards.GetCombo3<Card>())
				{
					uint num2 = HoldemHand.Hand.Evaluate(PokerHandEvaluator.ToHoldemHandCardsMasks(cards.Union(a)));
					bool flag = num2 > num;
					if (flag)
					{
						num = num2;
					}
				}
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static PokerHand Evaluate(List<Card> cards)
		{
			int num = cards.Count;
			// The card count is passed both to ParseHand and to Evaluate so that hands shorter
			// than five cards are scored.
			uint num2 = HoldemHand.Hand.Evaluate(HoldemHand.Hand.ParseHand(PokerHandEvaluator.ToHoldemHandStr(cards), ref num), num);
			PokerHands type = ((HoldemHand.Hand.HandTypes)HoldemHand.Hand.HandType(num2)).ToPokerHands();
			// Later card slots are read only when that many cards exist: the fourth needs at least
			// four cards and the fifth exactly five.
			return new PokerHand(cards, type)
			{
				Rank = num2,
				TopCardNmb = PokerHandEvaluator.FromHoldemHandCardNmb(HoldemHand.Hand.TopCard(num2)),
				SecondCardNmb = PokerHandEvaluator.FromHoldemHandCardNmb(HoldemHand.Hand.SECOND_CARD(num2)),
				ThirdCardNmb = PokerHandEvaluator.FromHoldemHandCardNmb(HoldemHand.Hand.THIRD_CARD(num2)),
				FourthCardNmb = ((cards.Count >= 4) ? PokerHandEvaluator.FromHoldemHandCardNmb(HoldemHand.Hand.FOURTH_CARD(num2)) : 0),
				FifthCardNmb = ((cards.Count == 5) ? PokerHandEvaluator.FromHoldemHandCardNmb(HoldemHand.Hand.FIFTH_CARD(num2)) : 0)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToHoldemHandStr(List<Card> cards)
		{
			// Builds a string such as "as kd" from lowercase abbreviations, trimming the final
			// space.
			return cards.Aggregate("", (string current, Card card) => current + card.Abbreviation.ToLower() + " ").Trim();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int FromHoldemHandCardNmb(uint holdemHandCardRank)
		{
			// Adds 2, so an evaluator card value of 12 becomes 14, the top of the rank scale used
			// by the masks below.
			return (int)(holdemHandCardRank + 2u);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong ToHoldemHandCardsMasks(this IEnumerable<Card> cards)
		{
			ulong num = 0UL;
			// A null sequence yields an empty mask of 0 instead of throwing.
			bool flag = cards == null;
			ulong result;
			if (flag)
			{
				result = num;
			}
			else
			{
				foreach (Card card in cards)
				{
					num |= PokerHandEvaluator.ToHoldemHandCardMask(card);
				}
				result = num;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong ToHoldemHandCardsMasks(IEnumerable<ulong> masks)
		{
			ulong num = 0UL;
			foreach (ulong num2 in masks)
			{
				num |= num2;
			}
			return num;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong ToHoldemHandCardMask(Card card)
		{
			int num = 0;
			switch (card.Suit)
			{
				case Suits.Diamonds:
					num = 1;
					break;
				case Suits.Hearts:
					num = 2;
					break;
				case Suits.Spades:
					num = 3;
					break;
			}
			// The shift binds after the arithmetic: bit = rank - 2 + 13 × suit index, with
			// diamonds 1, hearts 2, spades 3 and any other suit 0, so rank 14 in spades gives bit
			// 51.
			return 1UL << card.Rank - 2 + num * 13;
		}

		/// <summary>
		/// Same bit layout as ToHoldemHandCardMask, but takes rank and suit directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong GetHoldemHandCardNum(int rank, Suits suit)
		{
			int num = 0;
			switch (suit)
			{
				case Suits.Diamonds:
					num = 1;
					break;
				case Suits.Hearts:
					num = 2;
					break;
				case Suits.Spades:
					num = 3;
					break;
			}
			return 1UL << rank - 2 + num * 13;
		}

		/// <summary>
		/// Returns null for an empty sequence; on equal ranks the first hand seen is kept, because
		/// only a strictly higher rank replaces it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static PokerHand MaxRankValue(IEnumerable<PokerHand> a)
		{
			PokerHand pokerHand = null;
			foreach (PokerHand pokerHand2 in a)
			{
				bool flag = pokerHand == null;
				if (flag)
				{
					pokerHand = pokerHand2;
				}
				else
				{
					bool flag2 = pokerHand2.Rank > pokerHand.Rank;
					if (flag2)
					{
						pokerHand = pokerHand2;
					}
				}
			}
			return pokerHand;
		}
	}
	public static class PreflopHandMask
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetHandMaskHoldem(List<Card> cards)
		{
			// Null or empty input returns -1 rather than a cell number.
			bool flag = cards == null || cards.Count == 0;
			int result;
			if (flag)
			{
				result = -1;
			}
			else
			{
				result = new PocketCardsHoldem(cards).GetPreflopCellNmb();
			}
			return result;
		}
	}
	public class GlobalConfig
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GlobalConfig()
		{
		}

		/// <summary>
		/// Static flag read process-wide; it defaults to false until set.
		/// </summary>
		public static bool AllowCreateBaseEntities;
	}
	public partial class VersionDialogView : UserControl
	{
		public VersionDialogView()
		{
			// Loads the control's markup-defined content, so it must run before any of the
			// dialog's named elements are used.
			InitializeComponent();
		}
	}
}
