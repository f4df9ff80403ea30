using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Board cards of a hand, read from text with two characters per card in deal order (three
    /// flop cards, then turn, then river), e.g. "AhKd2c7s", and the texture of the board on each
    /// street. "Second" and "third" cards are the highest cards of the next lower distinct
    /// ranks, so on K-K-5 the second card is the 5 and there is no third card. "nf" means n cards
    /// of one suit, "ns" n ranks in a row; the ace also counts low for rows (A-2-3-4).
    /// </summary>
    public class Board
    {
        private readonly List<Card> boardCards;

        public Board(string cards)
        {
            Cards = cards;
            boardCards = cards.ReadCards() ?? new List<Card>();
        }

        /// <summary>
        /// The board as text, e.g. "AhKd2c7s".
        /// </summary>
        public string Cards { get; }

        /// <summary>
        /// True when the board has no cards of the street yet (always true preflop).
        /// </summary>
        public bool IsEmptyOnStreet(Streets street)
        {
            return street == Streets.Preflop || boardCards.Count < CardsCount(street);
        }

        /// <summary>
        /// The board as it stands on the street: flop 3 cards, turn 4, river 5, preflop none.
        /// </summary>
        public List<Card> GetCardsOnStreet(Streets street)
        {
            return boardCards.Take(CardsCount(street)).ToList();
        }

        /// <summary>
        /// Every board card dealt up to and including the street (same as GetCardsOnStreet).
        /// </summary>
        public List<Card> GetBoardCards(Streets street)
        {
            return GetCardsOnStreet(street);
        }

        /// <summary>
        /// The cards dealt on the street only: three on the flop, one on the turn and the river.
        /// </summary>
        public List<Card> GetStreetCards(Streets street)
        {
            List<Card> cards = GetBoardCards(street);
            return street == Streets.Flop ? cards : cards.Skip(cards.Count - 1).ToList();
        }

        /// <summary>
        /// The card dealt last by the street: the single turn or river card.
        /// </summary>
        public Card GetBoardLastCard(Streets street)
        {
            return GetBoardCards(street).LastOrDefault();
        }

        public override string ToString()
        {
            return Cards;
        }

        #region Flop

        public List<Card> FlopCards => boardCards.Take(3).ToList();

        public Card FlopHighCard => DistinctRankCards(FlopCards).ElementAtOrDefault(0);

        public Card FlopSecondCard => DistinctRankCards(FlopCards).ElementAtOrDefault(1);

        public Card FlopThirdCard => DistinctRankCards(FlopCards).ElementAtOrDefault(2);

        /// <summary>
        /// All three flop cards of one rank.
        /// </summary>
        public bool IsFlopXXX => RankPattern(FlopCards).SequenceEqual(new[] { 3 });

        /// <summary>
        /// Exactly two flop cards of one rank: pairedRank is their rank and thirdCardRank the
        /// rank of the other card. Both are 0 when the flop is not paired.
        /// </summary>
        public bool IsFlopPaired(out int pairedRank, out int thirdCardRank)
        {
            pairedRank = 0;
            thirdCardRank = 0;
            if (!RankPattern(FlopCards).SequenceEqual(new[] { 2, 1 }))
                return false;

            var groups = FlopCards.GroupBy(x => x.Rank).ToList();
            pairedRank = groups.First(x => x.Count() == 2).Key;
            thirdCardRank = groups.First(x => x.Count() == 1).Key;
            return true;
        }

        public bool IsFlop3f => MaxSuitCount(FlopCards) == 3;

        public bool IsFlop2f => MaxSuitCount(FlopCards) == 2;

        /// <summary>
        /// Rank distance between the high card and the second card, 0 without a second card.
        /// </summary>
        public int GapFlop1 => RankGap(FlopHighCard, FlopSecondCard);

        /// <summary>
        /// Rank distance between the second and the third card, 0 without a third card.
        /// </summary>
        public int GapFlop2 => RankGap(FlopSecondCard, FlopThirdCard);

        #endregion

        #region Turn

        /// <summary>
        /// The flop and the turn card.
        /// </summary>
        public List<Card> TurnBoardCards => boardCards.Take(4).ToList();

        public Card TurnCard => boardCards.ElementAtOrDefault(3);

        public Card TurnHighCard => DistinctRankCards(TurnBoardCards).ElementAtOrDefault(0);

        public Card TurnSecondCard => DistinctRankCards(TurnBoardCards).ElementAtOrDefault(1);

        /// <summary>
        /// One pair and two other ranks.
        /// </summary>
        public bool IsTurnXXYZ => RankPattern(TurnBoardCards).SequenceEqual(new[] { 2, 1, 1 });

        public bool IsTurnXXYY => RankPattern(TurnBoardCards).SequenceEqual(new[] { 2, 2 });

        public bool IsTurnXXXY => RankPattern(TurnBoardCards).SequenceEqual(new[] { 3, 1 });

        public bool IsTurnXXXX => RankPattern(TurnBoardCards).SequenceEqual(new[] { 4 });

        /// <summary>
        /// The turn card is higher than every flop card.
        /// </summary>
        public bool IsTurnOverCard => TurnCard != null && FlopCards.All(x => x.Rank < TurnCard.Rank);

        public bool IsTurnBoard4f => MaxSuitCount(TurnBoardCards) == 4;

        public bool IsTurnBoard3f => MaxSuitCount(TurnBoardCards) == 3;

        /// <summary>
        /// Two cards of one suit at most (2-2 included).
        /// </summary>
        public bool IsTurn2f => MaxSuitCount(TurnBoardCards) == 2;

        /// <summary>
        /// Four different suits.
        /// </summary>
        public bool IsTurnBoardRainbow => TurnBoardCards.Select(x => x.Suit).Distinct().Count() == 4;

        /// <summary>
        /// Four ranks in a row, e.g. 6-7-8-9 or A-2-3-4.
        /// </summary>
        public bool IsTurnBoard4s => HasRanksSpanning(TurnBoardCards, 4, 3);

        /// <summary>
        /// Four different ranks within five ranks, one missing in between, e.g. 5-6-8-9.
        /// </summary>
        public bool IsTurnBoardInARowWith1Gap => HasRanksSpanning(TurnBoardCards, 4, 4);

        /// <summary>
        /// Smallest distance between neighbouring distinct ranks of the turn board (ace high
        /// only), 0 when there are fewer than two distinct ranks.
        /// </summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = TurnBoardCards.Select(x => x.Rank).Distinct().OrderBy(x => x).ToList();
                if (ranks.Count < 2)
                    return 0;

                int min = int.MaxValue;
                for (int i = 1; i < ranks.Count; i++)
                    min = System.Math.Min(min, ranks[i] - ranks[i - 1]);
                return min;
            }
        }

        #endregion

        #region River

        public List<Card> RiverBoardCards => boardCards.Take(5).ToList();

        public Card RiverCard => boardCards.ElementAtOrDefault(4);

        public Card RiverHighCard => DistinctRankCards(RiverBoardCards).ElementAtOrDefault(0);

        public Card RiverSecondCard => DistinctRankCards(RiverBoardCards).ElementAtOrDefault(1);

        /// <summary>
        /// Two pairs and a fifth rank.
        /// </summary>
        public bool IsRiverXXYYZ => RankPattern(RiverBoardCards).SequenceEqual(new[] { 2, 2, 1 });

        /// <summary>
        /// Trips and two other ranks.
        /// </summary>
        public bool IsRiverXXXYZ => RankPattern(RiverBoardCards).SequenceEqual(new[] { 3, 1, 1 });

        /// <summary>
        /// A full house on the board.
        /// </summary>
        public bool IsRiverXXXYY => RankPattern(RiverBoardCards).SequenceEqual(new[] { 3, 2 });

        /// <summary>
        /// Quads on the board.
        /// </summary>
        public bool IsRiverXXXXY => RankPattern(RiverBoardCards).SequenceEqual(new[] { 4, 1 });

        /// <summary>
        /// The river card is higher than every earlier board card.
        /// </summary>
        public bool IsRiverOvercard => RiverCard != null && TurnBoardCards.All(x => x.Rank < RiverCard.Rank);

        public bool IsRiverBoard5f => MaxSuitCount(RiverBoardCards) == 5;

        public bool IsRiverBoard4f => MaxSuitCount(RiverBoardCards) == 4;

        public bool IsRiverBoard3f => MaxSuitCount(RiverBoardCards) == 3;

        /// <summary>
        /// A straight on the board (five ranks in a row, the wheel included).
        /// </summary>
        public bool IsRiver5s => HasRanksSpanning(RiverBoardCards, 5, 4);

        /// <summary>
        /// Four of the board ranks are in a row.
        /// </summary>
        public bool IsRiverBoard4s => HasRanksSpanning(RiverBoardCards, 4, 3);

        /// <summary>
        /// Four of the board ranks lie within five ranks with one missing in between.
        /// </summary>
        public bool IsRiverBoardInARowWith1Gap => HasRanksSpanning(RiverBoardCards, 4, 4);

        #endregion

        #region Helpers

        private static int CardsCount(Streets street)
        {
            // A street's value is the number of board cards dealt by then.
            return (int)street;
        }

        /// <summary>
        /// One card per rank, highest rank first.
        /// </summary>
        private static List<Card> DistinctRankCards(IEnumerable<Card> boardCards)
        {
            return boardCards.OrderByDescending(x => x.Rank).GroupBy(x => x.Rank).Select(x => x.First()).ToList();
        }

        /// <summary>
        /// How many cards each rank has, largest group first: K-K-5-2 gives 2, 1, 1.
        /// </summary>
        private static List<int> RankPattern(IEnumerable<Card> boardCards)
        {
            return boardCards.GroupBy(x => x.Rank).Select(x => x.Count()).OrderByDescending(x => x).ToList();
        }

        private static int MaxSuitCount(IEnumerable<Card> boardCards)
        {
            var groups = boardCards.GroupBy(x => x.Suit).ToList();
            return groups.Count == 0 ? 0 : groups.Max(x => x.Count());
        }

        private static int RankGap(Card higher, Card lower)
        {
            return higher == null || lower == null ? 0 : higher.Rank - lower.Rank;
        }

        /// <summary>
        /// True when some count distinct ranks of the cards have highest minus lowest equal to
        /// span, trying the ace both high and low.
        /// </summary>
        private static bool HasRanksSpanning(IEnumerable<Card> boardCards, int count, int span)
        {
            var ranks = new HashSet<int>(boardCards.Select(x => x.Rank));
            if (ranks.Contains(14))
                ranks.Add(1);

            // A window of span + 1 ranks whose two ends are board ranks holds such a set when it
            // has at least count board ranks.
            for (int low = 1; low + span <= 14; low++)
            {
                if (!ranks.Contains(low) || !ranks.Contains(low + span))
                    continue;

                int inside = 0;
                for (int r = low; r <= low + span; r++)
                {
                    if (ranks.Contains(r))
                        inside++;
                }

                if (inside >= count)
                    return true;
            }

            return false;
        }

        #endregion
    }
}
