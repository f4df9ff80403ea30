/*
 * Computes showdown equity and all-in expected value for Hold'em and Omaha hands by enumerating or
 * sampling the missing board cards. Each public method ORs every player's hole cards into a
 * dead-card mask and asks CalculateHands or CalculateHandsOmaha for candidate boards. It then
 * evaluates each player on every board and tallies wins and fractional ties. Flop and turn boards
 * are enumerated exhaustively, a complete board is scored once, and other boards are sampled
 * randomly using the iteration constants. The EV methods write results into the AllinEvPlayerData
 * objects they receive and return that same list.
 */
using Common;
using ZenreVex.Poker;
using HoldemHand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.ParseAndProcess
{
	public class AllinEvHelperNew
	{
		/// <summary>
		/// These sample sizes are used only on the random-sampling path; flop and turn enumeration
		/// ignores them.
		/// </summary>
		private const int HoldemIterationsCount = 15000;
		private const int OmahaIterationsCount = 7500;

		/// <summary>
		/// Returns one equity percentage for each entry of playerCards, in the same order. The
		/// union of all hole-card masks is passed as dead cards, so no generated board reuses a
		/// hole card.
		/// </summary>
		public static List<double> CalculateAllinEquityHoldem(List<IPocketCards> playerCards, List<Card> boardCards)
		{
			var allPlayerCardsMask = 0UL;
			var playerCardsMasks = new List<ulong>();
			foreach (var pc in playerCards)
			{
                var mask = pc.Cards.ToHoldemHandCardsMasks();
				allPlayerCardsMask |= mask;
				playerCardsMasks.Add(mask);
			}

			var winCount = new double[playerCards.Count];
			var drawCount = new double[playerCards.Count];

			var preflop = boardCards?.Count == 10;

			int totalCount = 0;
			// Each yielded value is a full board mask, and OR-ing it with a player's hole mask
			// gives the cards that Evaluate ranks.
			foreach (var randomHand in CalculateHands(allPlayerCardsMask, boardCards, HoldemIterationsCount))
			{
				totalCount++;

				var playersHandValues = playerCardsMasks.Select(x => HoldemHand.Hand.Evaluate(randomHand | x)).ToList();
				var maxHandValue = playersHandValues.Max();
				var countMax = playersHandValues.Count(x => x == maxHandValue);

				// Players are scanned in order. A unique best hand scores one whole win and the
				// loop stops. When hands tie, each tied player gets 1/countMax, so two tied
				// players out of three each get 0.5 for this board.
				for (int i = 0; i < playersHandValues.Count; i++)
				{
					if (playersHandValues[i] == maxHandValue)
					{
						if (countMax == 1)
						{
							winCount[i]++;
							break;
						}
						drawCount[i] += 1.0 / countMax;
					}
				}

				if (preflop)
                    break;
			}

			var allinEvResult = new List<double>();
			for (int i = 0; i < playerCards.Count; i++)
			{
				// Tallies are divided by the number of boards seen and scaled to percent. Each
				// board adds exactly 1 in total across players.
				allinEvResult.Add((drawCount[i] + winCount[i]) / (preflop ? 1 : totalCount) * 100);
			}

			return allinEvResult;
		}

		public static List<double> CalculateAllinEquityOmaha(List<IPocketCards> playerCards, List<Card> boardCards)
		{
			// The hole cards of all players, OR-ed together, are the dead cards for board
			// generation.
			var allPlayerCardsMask = playerCards.SelectMany(x => x.Cards).ToHoldemHandCardsMask();
			var winCount = new double[playerCards.Count];
			var drawCount = new double[playerCards.Count];

            // A five-card board yields a single board from CalculateHandsOmaha, so the loop stops
            // after it and the tallies are divided by 1.
            var flopCount = boardCards?.Count == 5;

            // Hole cards are kept as separate per-card masks rather than one combined mask,
            // because EvaluateRankOmaha takes a list of card masks plus the board's card masks.
            var playerHolecards = playerCards.Select(x => x.Cards.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList()).ToList();

            int totalCount = 0;
			// Each item is a list of single-card masks that together make one complete board.
			foreach (var radomBoardMasks in CalculateHandsOmaha(allPlayerCardsMask, boardCards, OmahaIterationsCount))
			{
				var playersHandValues = playerHolecards.Select(x => x.EvaluateRankOmaha(radomBoardMasks)).ToList();
				var maxHandValue = playersHandValues.Max();
				var countMax = playersHandValues.Count(x => x == maxHandValue);

				totalCount++;

				for (int i = 0; i < playersHandValues.Count; i++)
				{
					if (playersHandValues[i] == maxHandValue)
					{
						if (countMax == 1)
						{
							winCount[i]++;
							break;
						}
						drawCount[i] += 1.0 / countMax;
					}
				}

				if (flopCount)
					break;
			}

			var allinEvResult = new List<double>();
			for (int i = 0; i < playerCards.Count; i++)
			{
				allinEvResult.Add((drawCount[i] + winCount[i]) / (flopCount ? 1 : totalCount) * 100);
			}

			return allinEvResult;
		}

		/// <summary>
		/// Fills AllinEv (chip share of each pot) and WinChance (percent) for every player.
		/// CardsNum is overwritten from each player's card abbreviation. The union of all players'
		/// cards is dead for every pot, including pots a player is not contesting.
		/// </summary>
		public static List<AllinEvPlayerData> CalculateAllinEvHoldem(List<AllinEvPlayerData> playerDatas, List<SidePotData> potDatas)
		{
			var all_players_CardsNum = 0UL;
			foreach(var x in playerDatas)
			{
				x.CardsNum = HoldemHand.Hand.ParseHand(x.Cards.AbbreviationAhJs);
                all_players_CardsNum |= x.CardsNum;
			}

            // With exactly two players and one pot, the two hands are compared directly; every
            // other case is resolved pot by pot among that pot's pretenders.
            if (playerDatas.Count == 2 && potDatas.Count == 1) // heads up
			{
				// A null Board string adds no cards. The parsed board is added to the dead mask,
				// while the pot's BoardCards are passed as the known board.
				var b = potDatas[0].Board != null ? HoldemHand.Hand.ParseHand(potDatas[0].Board) : 0;
				var p1 = playerDatas[0];
				var p2 = playerDatas[1];
				var p1win = 0.0;
				var p2win = 0.0;
				var p1draw = 0.0;
				var p2draw = 0.0;

				var handCount = 0;
				foreach (var randomHand in CalculateHands(((ulong)b | all_players_CardsNum), potDatas[0].BoardCards, HoldemIterationsCount))
				{
					handCount++;
					var p1HandValue = HoldemHand.Hand.Evaluate(p1.CardsNum | randomHand);
					var p2HandValue = HoldemHand.Hand.Evaluate(p2.CardsNum | randomHand);

					if (p1HandValue > p2HandValue)
						p1win++;
					else if (p2HandValue > p1HandValue)
						p2win++;
					else
					{
						p1draw++;
						p2draw++;
					}
				}

				// Ties count half to each side. For example, with a pot of 100, p1 winning 600 and
				// tying 100 of 1000 boards gives 100 * (600 + 50) / 1000 = 65.
				p1.AllinEv = potDatas[0].PotSize * (p1win + 0.5 * p1draw) / handCount;
				p2.AllinEv = potDatas[0].PotSize * (p2win + 0.5 * p2draw) / handCount;

				p1.WinChance = (p1win + 0.5 * p1draw) / handCount * 100;
				p2.WinChance = (p2win + 0.5 * p2draw) / handCount * 100;
			}
			else // side pots
			{
				// WinChance is taken only from the pot chosen here by pretender count; every other
				// pot adds to AllinEv only.
				var max = potDatas.WithMaxValue(x => x.Pretenders.Count);

				foreach (var potData in potDatas)
				{
					// An uncontested pot goes entirely to its single pretender, and no boards are
					// evaluated.
					if (potData.Pretenders.Count == 1)
					{
                        // AllinEv is added to with +=, so any value it already holds is kept.
                        // First throws if no player has the pretender's nickname.
                        playerDatas.First(x => x.Nickname == potData.Pretenders[0]).AllinEv += potData.PotSize;
                        continue;
					}

					var b = potData.Board != null ? HoldemHand.Hand.ParseHand(potData.Board) : 0;

					var winCount = new double[potData.Pretenders.Count];
					var drawCount = new double[potData.Pretenders.Count];

					// Nicknames are resolved in pot order, so the indexes of winCount and
					// drawCount line up with this list.
					var pretenders = potData.Pretenders.Select(x => playerDatas.First(y => y.Nickname == x)).ToList();

					int totalCount = 0;
					foreach (var randomHand in CalculateHands(((ulong)b | all_players_CardsNum), potData.BoardCards, HoldemIterationsCount))
					{
						totalCount++;
						var playersHandValues = pretenders.Select(x => HoldemHand.Hand.Evaluate(x.CardsNum | randomHand)).ToList();
						var maxHandValue = playersHandValues.Max();
						var countMax = playersHandValues.Count(x => x == maxHandValue);

						for (int i = 0; i < playersHandValues.Count; i++)
						{
							if (playersHandValues[i] == maxHandValue)
							{
								if (countMax == 1)
								{
									winCount[i]++;
									break;
								}
								drawCount[i] += 1.0 / countMax;
							}
						}
					}

					for (int i = 0; i < pretenders.Count; i++)
					{
						// A pretender's share is their win-plus-tie fraction times the pot size; a
						// fraction of 0.4 of a 300 side pot adds 120.
						pretenders[i].AllinEv += (winCount[i] + drawCount[i]) / totalCount * potData.PotSize;

						// This is a reference comparison with the pot selected above.
						if (potData == max)
							pretenders[i].WinChance = (winCount[i] + drawCount[i]) / totalCount * 100;
					}
				}
			}

			return playerDatas;
		}

		/// <summary>
		/// Follows the same flow as CalculateAllinEvHoldem, but ranks hands with EvaluateRankOmaha
		/// on per-card masks. CardsNum is parsed here only to build the dead-card mask.
		/// </summary>
		public static List<AllinEvPlayerData> CalculateAllinEvOmaha(List<AllinEvPlayerData> playerDatas, List<SidePotData> potDatas)
		{
			var all_players_CardsNum = 0UL;
			foreach (var x in playerDatas)
			{
				x.CardsNum = HoldemHand.Hand.ParseHand(x.Cards.AbbreviationAhJs);
				all_players_CardsNum |= x.CardsNum;
			}

			if (playerDatas.Count == 2 && potDatas.Count == 1) // heads up
			{
				var b = potDatas[0].Board != null ? HoldemHand.Hand.ParseHand(potDatas[0].Board) : 0;
				var p1 = playerDatas[0];
				var p2 = playerDatas[1];

				var p1HolecardsCodes = p1.Cards.Cards.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList();
				var p2HolecardsCodes = p2.Cards.Cards.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList();

				var p1win = 0.0;
				var p2win = 0.0;
				var p1draw = 0.0;
				var p2draw = 0.0;

				var handCount = 0;
				// Heads-up on a flop, eight hole cards and three board cards are dead, which
				// leaves 41 cards and 820 two-card runouts.
				foreach (var radomBoardMasks in CalculateHandsOmaha(((ulong)b | all_players_CardsNum), potDatas[0].BoardCards, OmahaIterationsCount))
				{
					handCount++;
					var p1HandValue = p1HolecardsCodes.EvaluateRankOmaha(radomBoardMasks);
					var p2HandValue = p2HolecardsCodes.EvaluateRankOmaha(radomBoardMasks);

					if (p1HandValue > p2HandValue)
						p1win++;
					else if (p2HandValue > p1HandValue)
						p2win++;
					else
					{
						p1draw++;
						p2draw++;
					}
				}

				p1.AllinEv = potDatas[0].PotSize * (p1win + 0.5 * p1draw) / handCount;
				p2.AllinEv = potDatas[0].PotSize * (p2win + 0.5 * p2draw) / handCount;

				p1.WinChance = (p1win + 0.5 * p1draw) / handCount * 100;
				p2.WinChance = (p2win + 0.5 * p2draw) / handCount * 100;
			}
			else // side pots
			{
				var max = potDatas.WithMaxValue(x => x.Pretenders.Count);

				foreach (var potData in potDatas)
				{
					if (potData.Pretenders.Count == 1)
					{
                        playerDatas.First(x => x.Nickname == potData.Pretenders[0]).AllinEv += potData.PotSize;
                        continue;
					}

					var b = potData.Board != null ? HoldemHand.Hand.ParseHand(potData.Board) : 0;

					var winCount = new double[potData.Pretenders.Count];
					var drawCount = new double[potData.Pretenders.Count];

					var pretenders = potData.Pretenders.Select(x => playerDatas.First(y => y.Nickname == x)).ToList();

					// Per-card masks for each pretender, indexed the same way as pretenders.
					var holecardsCodes = pretenders.Select(x => x.Cards.Cards.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList()).ToList();

					int totalCount = 0;
					foreach (var radomBoardMasks in CalculateHandsOmaha(((ulong)b | all_players_CardsNum), potData.BoardCards, OmahaIterationsCount))
					{
						totalCount++;
						var playersHandValues = new ulong[pretenders.Count];

						for (int i = 0; i < pretenders.Count; i++)
							playersHandValues[i] = holecardsCodes[i].EvaluateRankOmaha(radomBoardMasks);

						var maxHandValue = playersHandValues.Max();
						var countMax = playersHandValues.Count(x => x == maxHandValue);

						for (int i = 0; i < playersHandValues.Length; i++)
						{
							if (playersHandValues[i] == maxHandValue)
							{
								if (countMax == 1)
								{
									winCount[i]++;
									break;
								}
								drawCount[i] += 1.0 / countMax;
							}
						}
					}

					for (int i = 0; i < pretenders.Count; i++)
					{
						pretenders[i].AllinEv += (winCount[i] + drawCount[i]) / totalCount * potData.PotSize;

						if (potData == max)
							pretenders[i].WinChance = (winCount[i] + drawCount[i]) / totalCount * 100;
					}
				}
			}

			return playerDatas;
		}




		#region HelperMethods

		/// <summary>
		/// Produces Omaha boards as lists of single-card masks. A full board is returned as the
		/// only item. Turn and flop runouts come from CalculateHandsAlgorithm1 with the known cards
		/// appended. Any other board, including null or one or two cards, is filled to five with
		/// random cards that avoid both dead and board cards.
		/// </summary>
		private static IEnumerable<List<ulong>> CalculateHandsOmaha(ulong deadCards, List<Card> board, int count)
		{
			var boardNum = board != null ? (ulong)board.ToHoldemHandCardsMasks() : 0UL;
			var boardCardsMasks = new List<ulong>();

			// For a null board, board?.Count is null, so this matches only an actual five-card
			// board.
			if (board?.Count == 5)
				return (board.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList().ToIEnumerableWithSingleItem());

			if (board != null)
			{
				boardCardsMasks = board.Select(PokerHandEvaluator.ToHoldemHandCardMask).ToList();

				if (board.Count == 4)
					return CalculateHandsAlgorithm1(boardNum, deadCards, Streets.Turn).Select(x => x.Union(boardCardsMasks).ToList());// colculate for turn
				if (board.Count == 3)
					return CalculateHandsAlgorithm1(boardNum, deadCards, Streets.Flop).Select(x => x.Union(boardCardsMasks).ToList()); // colculate for flop 
            }

			// 5 - (board?.Count ?? 0) is the number of missing cards, for example 5 when there is
			// no board.
			return new RandomCardsHelper().GenerateRandomCardsMasks(deadCards | boardNum, 5 - (board?.Count ?? 0), count).Select(x => x.Union(boardCardsMasks).ToList());
		}

		/// <summary>
		/// The Hold'em counterpart, returning combined board masks: a full board once, turn and
		/// flop through Algorithm2, and anything else through random sampling, which is the only
		/// path that uses count.
		/// </summary>
		private static IEnumerable<ulong> CalculateHands(ulong deadCards, List<Card> board, int count)
		{
			var boardNum = board != null ? (ulong)board.ToHoldemHandCardsMasks() : 0UL;

			if (board != null && board.Count >= 3)
			{
				if (board.Count == 5)
					return boardNum.ToIEnumerableWithSingleItem();
				if (board.Count == 4)
					return CalculateHandsAlgorithm2(boardNum, deadCards, Streets.Turn); // колкуляція для терну
				if (board.Count == 3)
					return CalculateHandsAlgorithm2(boardNum, deadCards, Streets.Flop); // колкуляція для флопу
			}

			return CalculateHandsAlgorithm3(boardNum, deadCards, count); //колкуляція для префлопу
		}

		/// <summary>
		/// Yields only the missing cards, one mask per card. The turn gets each unused single card,
		/// and the flop gets each unused unordered pair, since c2 starts above c1.
		/// </summary>
		private static IEnumerable<ulong[]> CalculateHandsAlgorithm1(ulong boardNum, ulong deadCards, Streets street)
		{
			var usedCards = deadCards | boardNum;

			if (street == Streets.Turn)
			{
				for (int c1 = 0; c1 < 52; ++c1)
				{
					if (((1UL << c1) & usedCards) != 0)
						continue;

					yield return new[] { 1UL << c1 };
				}
			}
			else if (street == Streets.Flop)
			{
				for (int c1 = 0; c1 < 52; ++c1)
				{
					for (int c2 = c1 + 1; c2 < 52; ++c2)
					{
						if (((1UL << c1) & usedCards) != 0 || ((1UL << c2) & usedCards) != 0)
							continue;

						yield return new[] { 1UL << c1, 1UL << c2 };
					}
				}
			}
		}

		/// <summary>
		/// Works like Algorithm1 but ORs the missing cards into boardNum, yielding complete board
		/// masks. Heads-up Hold'em on a flop leaves 45 unseen cards, giving 45*44/2 = 990 boards;
		/// on the turn it gives 44.
		/// </summary>
		private static IEnumerable<ulong> CalculateHandsAlgorithm2(ulong boardNum, ulong deadCards, Streets street)
		{
			ulong usedCards = deadCards | boardNum;

			if (street == Streets.Turn)
			{
				for (int c1 = 0; c1 < 52; ++c1)
				{
					if (((1UL << c1) & usedCards) != 0)
						continue;

					yield return boardNum | (1UL << c1);
				}
			}
			else if (street == Streets.Flop)
			{
				for (int c1 = 0; c1 < 52; ++c1)
				{
					// Checking c1 before the inner loop skips all pairs that start with a used
					// card.
					if (((1UL << c1) & usedCards) != 0)
						continue;

					for (int c2 = c1 + 1; c2 < 52; ++c2)
					{
						if (((1UL << c2) & usedCards) != 0)
							continue;

						yield return boardNum | (1UL << c1) | (1UL << c2);
					}
				}
			}
		}

		/// <summary>
		/// Delegates to HoldemHand's random generator for count five-card hands that contain
		/// boardNum and exclude deadCards.
		/// </summary>
		private static IEnumerable<ulong> CalculateHandsAlgorithm3(ulong boardNum, ulong deadCards, int count)
		{
			return HoldemHand.Hand.RandomHands(boardNum, deadCards, 5, count);
		}

		#endregion HelperMethods
	}
}
