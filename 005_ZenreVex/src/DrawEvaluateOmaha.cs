using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex;

/// <summary> Evaluates flush and straight draws of an Omaha hand. </summary>
public class DrawEvaluateOmaha
{
    /// <summary> Evaluate flush and straight draws. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DrawEvaluationResult Evaluate(List<Card> pocketCards, List<Card> boardCards, PokerHand pokerHand)
    {
        // no draw when board consists of five cards
        var res = new DrawEvaluationResult();
        // No draws once the board has five cards or the hand is already a straight or better.
        if (boardCards.Count >= 5 || pokerHand.Type >= PokerHands.Straight)
        {
            return res;
        }

        return MainEvaluator();

        DrawEvaluationResult MainEvaluator()
        {
            // flush
            var paired = false;
            // Counts per suit, indexed by the suit's integer value, so suits must map to 0..3.
            var pocketSuits = new int[4];
            foreach (var c in pocketCards)
            {
                ++pocketSuits[(int)c.Suit];
                if (pocketSuits[(int)c.Suit] >= 2)
                {
                    // at least two pocket cards of such suit
                    paired = true;
                }
            }

            var suitsToGiveFlush = new List<Suits> { };
            if (paired)
            {
                // there are at least two pocket cards of one of four suits, check board for possible draw
                var boardSuits = new int[4];
                foreach (var c in boardCards)
                {
                    ++boardSuits[(int)c.Suit];
                }

                for (var i = 0; i < 4; ++i)
                {
                    var n1 = pocketSuits[i];
                    // A hand must use exactly two pocket cards, so a suit with fewer than two in
                    // the pocket cannot make a flush.
                    if (n1 < 2)
                    {
                        continue;
                    }

                    var n2 = boardSuits[i];
                    // A backdoor is counted only on a three-card board with one card of the suit,
                    // which needs two more cards of that suit.
                    if (n2 == 1 && boardCards.Count == 3)
                    {
                        // backdoor
                        ++res.BackdoorCount;
                    }
                    else if (n2 >= 2)
                    {
                        // draw possible
                        res.FlushDraw = true;
                        // Outs are the suit's thirteen cards minus the known ones. Two pocket and
                        // two board hearts give 13 - 2 - 2 = 9; a third pocket heart lowers this
                        // to 8.
                        res.FlushOuts += 13 - n1 - n2;
                        suitsToGiveFlush.Add((Suits)i);
                    }
                }
            }

            res.IsDoubleFlushDraw = suitsToGiveFlush.Count >= 2;
            // Rank 14 is the ace. The flag is set only if the ace is of a suit that has a flush
            // draw.
            res.AhighInFDro = res.FlushDraw && pocketCards.Any(x => x.Rank == 14 && suitsToGiveFlush.Contains(x.Suit));
            res.Backdoor = res.BackdoorCount > 0;

            // no straight left
            if (pokerHand.Type == PokerHands.Straight)
            {
                return res;
            }

            // Indexed by rank 1..14, with index 0 unused. An ace is also stored under rank 1 so
            // that A2345 can be formed.
            var cardRanksCount = new RankCombo?[15];
            foreach (var pc in pocketCards)
            {
                var ranksPocketCount = cardRanksCount[pc.Rank] ??= new RankCombo { Rank = pc.Rank, Pocket = [] };
                ranksPocketCount.Pocket.Add(pc);
                if (pc.Rank == 14)
                {
                    var ranksPocketCount2 = cardRanksCount[1] ??= new RankCombo { Rank = 1, Pocket = [] };
                    ranksPocketCount2.Pocket.Add(pc);
                }
            }

            foreach (var bc in boardCards)
            {
                var ranksBoardCount = cardRanksCount[bc.Rank] ??= new RankCombo { Rank = bc.Rank, Board = [] };
                ranksBoardCount.Board.Add(bc);
                if (bc.Rank == 14)
                {
                    var ranksBoardCount2 = cardRanksCount[1] ??= new RankCombo { Rank = 1, Board = [] };
                    ranksBoardCount2.Board.Add(bc);
                }
            }

            // Set when rank 1 completes a straight, so the ace is not counted again at rank 14.
            var lowIncluded = false; // watch for A2345
            // Each rank is tried as the card that completes a straight. A rank already on the
            // board is skipped.
            for (var i = 1; i <= 14; ++i)
            {
                // trying all possible straights
                var rc = cardRanksCount[i];
                var outs = new StraightOuts();
                if (rc != null && rc.IsOnBoard)
                {
                    continue;
                }

                var isStraightPossible = false;
                outs.straightCombos = [];
                // Every five-rank window that contains i. IsStraight rejects starts outside 1..10,
                // so for i = 3 only starts 1, 2 and 3 are checked.
                for (var start = i - 4; start <= i; ++start)
                {
                    // check start+end
                    if (!IsStraight(cardRanksCount, start, i, out var straights))
                    {
                        continue;
                    }

                    // found a straight
                    isStraightPossible = true;
                    outs.straightCombos.AddRange(straights);
                }

                if (!isStraightPossible)
                {
                    continue;
                }

                // possible straight
                if (i == 1)
                {
                    lowIncluded = true;
                }

                if (i == 14 && lowIncluded)
                {
                    continue; // not counting A2345 twice
                }

                // These are the flush-draw suits in which at least one of the found straight
                // combinations can be built.
                var suits = suitsToGiveFlush.Where(suit => outs.straightCombos.Any(combo => HasSuit(combo, suit))).ToList();
                res.StraightOuts += CalcStraightOuts(cardRanksCount, i, suitsToGiveFlush, suits);
            }

            // Five or more outs count as a straight draw, and one to four count as a gutshot.
            res.StraightDraw = res.StraightOuts >= 5;
            res.Gutshot = res.StraightOuts >= 1 && res.StraightOuts <= 4;

            return res;
        }
    }

    /// <summary> 
    /// Check if a straight starting at argument start can be completed by a card of rank pos.
    /// Found straight takes two pocket cards and three board cards.
    /// </summary>
    /// <param name="boardPositions"> Card ranks, indexed by rank 1(A)...14(A). </param>
    /// <param name="start"> Start of straight. Can be 1(A)...10. </param>
    /// <param name="pos"> Rank of the card that completes the straight. </param>
    /// <param name="straights"> All exists straights combinations in boardPositions. </param>
    /// <returns> True if straights found. </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool IsStraight(RankCombo?[] boardPositions, int start, int pos, out List<List<RankCombo>> straights)
    {
        straights = null;
        // Only starts 1..10 give a full window; start 10 covers ranks 10..14.
        if (start < 1 || start > 10)
        {
            return false;
        }

        var combos = new List<List<RankCombo>>();
        for (var i = start; i <= start + 4; i++)
        {
            var c = boardPositions[i];
            // The completing rank must not already be on the board. If no card of that rank is
            // known, a suitless board card stands for the out.
            if (pos == i)
            {
                if (c == null)
                {
                    // the completing card comes from the board
                    combos.AddToEachOrAddNew(new RankCombo { Rank = i, Board = [Card.Suitless(i)] });
                    continue;
                }

                if (c.IsOnBoard)
                {
                    return false;
                }

                AddCombinations(combos, c);
                continue;
            }

            // Any other rank of the window that is missing means this window gives no straight.
            if (c == null)
            {
                return false; // can not complete straight
            }

            // A rank from a single source is appended to every combination.
            if (!c.IsDouble)
            {
                combos.AddToEachOrAddNew(c); // pocket*1, board*1
                continue;
            }

            // both pocket and board suits
            AddCombinations(combos, c);
        }

        // Keeps only the combinations that use three board ranks and two pocket ranks.
        straights = combos.Where(CheckHandIsStraight).ToList();

        return straights.Count > 0;
    }

    #region helper methods

    /// <summary> Splits each combination into one using r as a board card and one using r as pocket cards. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddCombinations(List<List<RankCombo>> lists, RankCombo r)
    {
        // With no combinations yet, the rank seeds two of them: one as a board card and one as
        // pocket cards.
        if (lists.Count == 0)
        {
            lists.Add(new List<RankCombo> { new RankCombo { Rank = r.Rank, Board = [Card.Suitless(r.Rank)] } });
            lists.Add(new List<RankCombo> { new RankCombo { Rank = r.Rank, Pocket = r.Pocket } });
        }
        else
        {
            // Each existing combination is doubled. Two combinations become four.
            var count = lists.Count; // we add to lists, so count is taken beforehand
            for (var i = 0; i < count; ++i)
            {
                lists.Add(lists[i].CloneAndAdd(new RankCombo { Rank = r.Rank, Board = [Card.Suitless(r.Rank)] }));
                lists[i].Add(new RankCombo { Rank = r.Rank, Pocket = r.Pocket });
            }
        }
    }

    /// <summary> Count spare cards to complete straight. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static int CalcStraightOuts(RankCombo?[] boardPositions, int pos, List<Suits> flushOuts, 
      List<Suits> straightOuts)
    {
        var r = boardPositions[pos];
        if (r == null)
        {
            // Of the rank's four cards, those in flush-draw suits are dropped unless the suit also
            // appears in a straight combination. With one such suit and no match, this gives 3.
            return 4 - flushOuts.Count + straightOuts.Count;
        }

        var outs = 4 - (flushOuts.Count - straightOuts.Count);
        foreach (var c in r.All)
        {
            // Each known card of the rank outside the flush-draw suits removes one more out.
            if (!flushOuts.Contains(c.Suit))
            {
                --outs;
            }
        }

        return outs;
    }

    /// <summary> Check section hand be a straight. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool CheckHandIsStraight(List<RankCombo> h)
    {
        if (h.Count != 5)
        {
            return false;
        }

        var pocketCards = 0;
        var boardCards = 0;
        foreach (var c in h)
        {
            if (c.Board?.Count > 0)
            {
                ++boardCards;
            }
            else if (c.Pocket?.Count > 0)
            {
                ++pocketCards;
            }
        }

        // A hand must use exactly two pocket cards and three board cards.
        return boardCards == 3 && pocketCards == 2;
    }

    /// <summary> Check section hand has suit. </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static bool HasSuit(List<RankCombo> h, Suits suit)
    {
        if (h.Count != 5)
        {
            return false;
        }

        var pocketCards = 0;
        var boardCards = 0;
        foreach (var c in h)
        {
            if (c.Board?.Count > 0)
            {
                ++boardCards;
                // A card for which IsBlind holds matches any suit.
                if (c.Board.Any(x => x.Suit == suit || x.IsBlind()))
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            else if (c.Pocket?.Count > 0)
            {
                ++pocketCards;
                if (!c.Pocket.Any(x => x.Suit == suit || x.IsBlind()))
                {
                    return false;
                }
            }
        }

        return boardCards == 3 && pocketCards == 2;
    }
    #endregion

    /// <summary> Cards of one rank, split into pocket and board cards. </summary>
    private class RankCombo
    {
        public int Rank;
        public List<Card> Pocket = [];
        public List<Card> Board = [];

        public List<Card> All
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Board.Union(Pocket).ToList(); }
        }

        public bool IsOnBoard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Board.Count > 0; }
        }

        public bool IsDouble
        {
            // The rank is both in the pocket and on the board, so it can be used as either.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Board.Count > 0 && Pocket.Count > 0; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0} ({1} pockets, {2} on board)", Rank,
                Pocket.AggregateToStr(x => x.Abbreviation, null),
                Board.AggregateToStr(x => x.Abbreviation, null));
        }
    }

    /// <summary> Helper container class to store all possible straights for some card position. </summary>
    sealed class StraightOuts
    {
        public List<List<RankCombo>> straightCombos;
    }
}
