/*
 * Detects Hold'em straight and flush draws from a hero's hole cards and a board of up to four
 * cards. Evaluate sets the flush flags from suit counts first. It then builds four-rank sets from
 * hole and board ranks and passes each one through EvaluateStraight, which calls GetStraightOuts.
 * Evaluate combines these per-set results into StraightDraw or Gutshot flags on a single
 * DrawEvaluationResult.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex
{
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        /// <summary>
        /// Hole cards and the board cards known so far; the board's count of 3, 4 or 5 decides the
        /// street and whether a backdoor draw is possible.
        /// </summary>
        private System.Collections.Generic.List<Card> heroCards;
        private System.Collections.Generic.List<Card> boardCards;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawEvaluate_Holdem(System.Collections.Generic.List<Card> heroCards,
            System.Collections.Generic.List<Card> boardCards)
        {
            this.heroCards = heroCards;
            this.boardCards = boardCards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawEvaluationResult Evaluate()
        {
            var drawEvaluationResult = new DrawEvaluationResult();
            // With five board cards there is nothing left to draw, so every flag stays at its
            // default.
            if (boardCards.Count >= 5) return drawEvaluationResult;
            DrawEvaluationResult straightResult;
            var boardSuits = boardCards.GetSuitStr();
            var heroSuits = heroCards.GetSuitStr();
            // Suited hole cards make a flush draw with two board cards of that suit and, on the flop,
            // a backdoor draw with one, e.g. two hearts in hand and one heart on the board.
            if (heroCards.IsSuit())
            {
                // CountOf gives how many board cards share the suit of the first hole card, which
                // is also the second card's suit here.
                var sameSuitCount = boardSuits.CountOf(heroSuits.First());
                if (sameSuitCount == 2) drawEvaluationResult.FlushDraw = true;
                else if (sameSuitCount == 1 && boardCards.Count == 3) drawEvaluationResult.Backdoor = true;
                // Any ace among suited hole cards is in the flush suit, so its presence alone
                // marks an ace-high flush draw.
                drawEvaluationResult.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14) != null;
            }
            else
            {
                foreach (var heroSuit in heroSuits)
                {
                    // Offsuit hole cards need three board cards of one hole card's suit, and only
                    // the ace of that same suit sets AhighInFDro.
                    if (boardSuits.CountOf(heroSuit) != 3) continue;
                    drawEvaluationResult.FlushDraw = true;
                    drawEvaluationResult.AhighInFDro = heroCards.SingleOrDefault(c =>
                        c.Rank == 14 && c.Suit.ToAbbreviation().Equals(heroSuit.ToString())) != null;
                }
            }

            var heroRanks = heroCards.Select(card => card.Rank).ToList();
            var boardRanks = boardCards.Select(card => card.Rank).ToList();
            // Intersect yields distinct ranks, so a hole rank that pairs the board counts once
            // however many board cards share it.
            var intersection = boardRanks.Intersect(heroRanks).ToList();
            // Two hole cards pairing the board, or a pocket pair that made a set, ends the
            // evaluation before any straight checks and keeps only the flush flags.
            if (intersection.Count >= 2 || heroCards.IsPair() && intersection.Count == 1) return drawEvaluationResult;

            if (intersection.Count == 0)
            {
                var gutShoutOut = 0;
                // Each pair of board ranks joined with both hole ranks forms a four-rank set, e.g.
                // hole 9 8 with board 7 6 2 tests 9 8 7 6, which is open-ended and returns at
                // once.
                foreach (var combo in boardRanks.GetCombo2())
                {
                    straightResult = EvaluateStraight(combo.Union(heroRanks).ToList());
                    if (!straightResult.StraightDraw)
                    {
                        if (straightResult.Gutshot)
                        {
                            // The first gutshot out is remembered; a later gutshot with a
                            // different out means two separate fill-in ranks, which is reported as
                            // a StraightDraw.
                            if (gutShoutOut == 0 || gutShoutOut == straightResult.GutshotOut)
                            {
                                gutShoutOut = straightResult.GutshotOut;
                                continue;
                            }

                            drawEvaluationResult.StraightDraw = true;
                            return drawEvaluationResult;
                        }

                        continue;
                    }

                    drawEvaluationResult.StraightDraw = true;
                    drawEvaluationResult.Gutshot = false;
                    return drawEvaluationResult;
                }

                // Gutshot alone is set only when every gutshot found in the loop shared one out.
                if (gutShoutOut != 0)
                    drawEvaluationResult.Gutshot = true;
            }

            var singleCardGutShoutOut = 0;
            // Each hole rank that does not pair the board is tried with three board ranks,
            // covering draws that use a single hole card.
            foreach (var item in heroRanks.Where(card => !intersection.Contains(card)))
            {
                foreach (var combo in boardRanks.GetCombo3())
                {
                    straightResult = EvaluateStraight(combo.Union(new System.Collections.Generic.List<int> {item}).ToList());
                    // An open-ended single-card draw does not return; the loop goes on, so the
                    // gutshot steps below can still change the flags.
                    if (straightResult.StraightDraw)
                    {
                        drawEvaluationResult.StraightDraw = true;
                        drawEvaluationResult.Gutshot = false;
                    }

                    if (!straightResult.Gutshot)
                        continue;

                    // singleCardGutShoutOut is declared outside the hole-rank loop, so outs are
                    // compared across both hole cards, not just within one.
                    if (singleCardGutShoutOut == 0 || singleCardGutShoutOut == straightResult.GutshotOut)
                    {
                        singleCardGutShoutOut = straightResult.GutshotOut;
                        continue;
                    }

                    drawEvaluationResult.StraightDraw = true;
                    return drawEvaluationResult;
                }

                if (singleCardGutShoutOut != 0)
                    drawEvaluationResult.Gutshot = true;
            }

            return drawEvaluationResult;
        }

        /// <summary>
        /// Turns the count from GetStraightOuts into flags: 2 means open-ended, 1 a gutshot with
        /// its out. With an ace present the ranks are evaluated again with the ace as 1 to catch
        /// wheel draws; that copy holds no 14, so the recursion stops after one level, and an
        /// open-ended low result replaces all other flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DrawEvaluationResult EvaluateStraight(System.Collections.Generic.List<int> ranks)
        {
            var drawEvaluationResult = new DrawEvaluationResult();

            var straightOuts = GetStraightOuts(ranks, out var gutShoutOut);
            if (straightOuts == 2)
            {
                drawEvaluationResult.StraightDraw = true;
                drawEvaluationResult.Gutshot = false;
            }

            if (straightOuts == 1)
            {
                drawEvaluationResult.Gutshot = true;
                drawEvaluationResult.GutshotOut = gutShoutOut;
            }

            if (ranks.Contains(14))
            {
                var list = ranks.ToList();
                list.RemoveAll(el => el == 14);
                list.Add(1);
                var drawEvaluationResult2 = EvaluateStraight(list);
                if (drawEvaluationResult2.StraightDraw)
                    return new DrawEvaluationResult {StraightDraw = true};
                if (drawEvaluationResult2.Gutshot)
                {
                    drawEvaluationResult.Gutshot = true;
                    drawEvaluationResult.GutshotOut = gutShoutOut;
                }
            }

            return drawEvaluationResult;
        }

        /// <summary>
        /// Returns 2 for an open-ended run, 1 for a single completing rank written to gutShoutOut,
        /// and 0 otherwise; anything but four distinct ranks gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetStraightOuts(System.Collections.Generic.List<int> values, out int gutShoutOut)
        {
            gutShoutOut = 0;
            if (!values.IsDistinct() || values.Count != 4) return 0;
            var min = 0;
            var max = 0;
            values.GetMinMax(ref min, ref max);
            if (values.IsInARowForDistinct())
            {
                // A run touching 14 or 1 can only be completed at one end, e.g. J Q K A gives out
                // 10 and 1 2 3 4 gives out 5.
                if (max != 14 && min != 1) return 2;
                gutShoutOut = max == 14 ? min - 1 : max + 1;
                return 1;
            }

            var gutShort = 0;
            // Each missing rank from one below min up to max, kept within 1 to 14, is added to the
            // caller's list, tested and removed again, so the list ends as it started; e.g. 5 6 8
            // 9 finds only 7.
            for (var index = min - 1; index <= max && index < 15 && index > 0; ++index)
            {
                if (values.Contains(index))
                    continue;
                values.Add(index);
                if (values.IsInARowForDistinct())
                {
                    ++gutShort;
                    gutShoutOut = index;
                }

                values.RemoveAt(values.Count - 1);
            }

            // An ace stored as 14 sits far from 2 to 5, so the scan above does not find wheel
            // gutshots; if all four ranks lie in A 2 3 4 5, the missing one is the out, e.g. A 2 3
            // 5 gives 4.
            if (gutShort == 0 && max == 14 && min <= 5)
            {
                if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
                {
                    gutShoutOut = new[] {14, 2, 3, 4, 5}.FirstOrDefault(x => !values.Contains(x));
                    return 1;
                }

                return 0;
            }

            return gutShort;
        }
    }
}
