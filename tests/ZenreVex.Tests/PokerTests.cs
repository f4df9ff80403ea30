using System;
using System.Linq;
using Xunit;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
	public class PokerTests
	{
		private const HandValues AirNoOvercards = HandValues.Air | HandValues.J2High | HandValues.AirWithNoOvercards;
		private const HandValues AirAceTwoOvercards = HandValues.Air | HandValues.Ahigh | HandValues.AirWithTwoOvercards;

		// The mask the filters' hand strength cells and the HUD's hand-strength stats are matched against.
		[Theory]
		[InlineData("7h7d", "7c2sKd", Streets.Flop, false, HandValues.Set)]
		[InlineData("AhTh", "2h9hKc", Streets.Flop, false, HandValues.Air | HandValues.Ahigh | HandValues.AirWithOneOvercard | HandValues.FlushDraw | HandValues.AhighFlushDraw)]
		[InlineData("9c8d", "7s6hKc", Streets.Flop, false, AirNoOvercards | HandValues.StraightDraw)]
		[InlineData("QsQd", "9c5h2d", Streets.Flop, false, HandValues.OverPair)]
		[InlineData("AsKd", "Ac7h2d", Streets.Flop, false, HandValues.TopPair | HandValues.TopPairTopKicker)]
		[InlineData("7h6h", "Kh9h2c5h", Streets.Turn, false, HandValues.Flush)]
		// With one card to come there is no backdoor draw left.
		[InlineData("JcTc", "9h8d2c7s", Streets.Turn, false, HandValues.Straight)]
		[InlineData("AhKd", "2c7d9s", Streets.Preflop, false, HandValues.None)]
		// Omaha hole cards come in any order: a pocket pair matching the board is a set, not trips.
		[InlineData("5s8h4c8d", "8c2sKd", Streets.Flop, true, HandValues.Set)]
		// A pair made by the board alone is no pair of the hero's (as in Hold'em); beside it his own pair counts.
		[InlineData("AhJd7d6c", "Qs9cQh", Streets.Flop, true, HandValues.Air | HandValues.Ahigh | HandValues.AirWithOneOvercard)]
		[InlineData("Ah9h7d6c", "Ks9cQdQc", Streets.Turn, true, HandValues.LowPair)]
		[InlineData("AhAdKs2c", "7h7s9d", Streets.Flop, true, HandValues.OverPair)]
		[InlineData("AhKh7d6c", "2h9hQc", Streets.Flop, true, AirAceTwoOvercards | HandValues.FlushDraw | HandValues.AhighFlushDraw)]
		[InlineData("9c8d5s2h", "7s6hKc", Streets.Flop, true, AirNoOvercards | HandValues.StraightDraw)]
		// Omaha plays exactly two hole cards: one heart in hand is no flush draw on a two-heart flop.
		[InlineData("AhKd7c6s", "QhJh3c", Streets.Flop, true, AirAceTwoOvercards | HandValues.Gutshot)]
		public void GetHandValueMask_MadeHandsAndDraws(string hero, string board, Streets street, bool isOmaha, HandValues expected)
		{
			Assert.Equal(expected, HandValueEvaluator.GetHandValueMask(hero.ReadCards(), new Board(board), street, isOmaha));
		}

		[Fact]
		public void PokerHandEvaluator_RanksHandsAndSplitsEqualOnes()
		{
			const string board = "9h8h7c2h3d";
			var flush = PokerHandEvaluator.GetBest5(("Ah4h" + board).ReadCards());
			var straight = PokerHandEvaluator.GetBest5(("Tc6d" + board).ReadCards());
			Assert.Equal(PokerHands.Flush, flush.Type);
			Assert.Equal(PokerHands.Straight, straight.Type);
			Assert.True(flush.CompareTo(straight) > 0);

			// Same best five (A K Q J 7) from other suits: a split pot.
			var first = PokerHandEvaluator.GetBest5("Jh3cAsKsQd7c2h".ReadCards());
			var second = PokerHandEvaluator.GetBest5("Jd4cAsKsQd7c2h".ReadCards());
			Assert.Equal(0, first.CompareTo(second));
			Assert.Equal(new[] { 14, 13, 12, 11, 7 }, new[] { first.TopCardNmb, first.SecondCardNmb, first.ThirdCardNmb, first.FourthCardNmb, first.FifthCardNmb });

			// A wheel is a five-high straight, below a six-high one.
			var wheel = PokerHandEvaluator.Evaluate("Ah2d3s4c5h".ReadCards());
			Assert.Equal((PokerHands.Straight, 5), (wheel.Type, wheel.TopCardNmb));
			Assert.True(wheel.Rank < PokerHandEvaluator.Evaluate("2d3s4c5h6h".ReadCards()).Rank);
		}

		[Fact]
		public void Omaha_UsesExactlyTwoHoleCards_InBothEvaluators()
		{
			// Hold'em would make a royal flush; in Omaha the ace needs a second hole card and three board cards.
			var hero = "Ah2c3d4s".ReadCards();
			var board = "KhQhJhTh9c".ReadCards();
			var best = PokerHandEvaluator.GetBest5Omaha(hero, board);

			Assert.Equal(PokerHands.HighCard, best.Type);
			Assert.Equal(2, hero.Intersect(best.Cards).Count());
			// The all-in EV calculation ranks Omaha hands from card masks: it must agree.
			Assert.Equal(best.Rank, hero.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList()
				.EvaluateRankOmaha(board.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList()));
			Assert.Equal(PokerHands.Straight, PokerHandEvaluator.GetBest5Omaha("AhKc3d4s".ReadCards(), board).Type);
		}

		[Fact]
		public void Positions_PrintAndParseBySeatName()
		{
			// Descriptions of filters, HUD display options and report rows print positions by name.
			Assert.Equal("Unknown", default(Positions).ToString());
			Assert.Equal("UTG-MP,CO,BTN", (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.CO | Positions.BTN).ToStringRepresentation());
			Assert.Equal(Positions.CO, "co".ToPosition());
		}

		// A live hand's seats get their positions from the button on: with a straddle at six seats the
		// seat after the straddle is MP2 and the last before the button the CO.
		[Fact]
		public void FillPositions_WithAStraddleAtSixSeatsEndsWithTheCO()
		{
			var seats = Enumerable.Range(1, 6).Select(n => new PlayerStateLive { PlayerInfo = new PlayerInfo { SeatNmb = n } }).ToList();
			seats.FillPositions(1, true, 6);
			Assert.Equal("BTN, SB, BB, Straddle, MP2, CO", string.Join(", ", seats.Select(s => s.Position)));
		}
	}
}
