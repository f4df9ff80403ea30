/*
 * Precomputes each known player's per-street hand-value masks and board masks from a parsed hand,
 * then tests them against hand-strength filters. A filter holds a boolean expression string whose
 * cell keys are replaced by True or False, one per cell, and handed to
 * HandStrengthExpressionHelper.Evaluate. A cell hits when, on every street it constrains, the
 * player's hand-value mask shares a flag with it and CompareBoard accepts the board masks. Compare
 * also yields an Opp result, which drops the hand-value test but still requires the board to
 * match.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex
{
    public class HandStrengthAnalyzer
    {
        /// <summary>
        /// Keyed by nickname; only players whose cards are known get an entry.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, HandHsMask> handMasks;

        /// <summary>
        /// Works out the hand strength of every player whose cards are known, street by street;
        /// streets the board does not reach keep None.
        /// </summary>
        public HandStrengthAnalyzer(ZenreVex.ParseAndProcess.Hand hand)
        {
            handMasks = new System.Collections.Generic.Dictionary<string, HandHsMask>();
            var board = new Board(hand.Board);
            foreach (var player in hand.Players.Where(x => x.IsCardsKnown))
            {
                handMasks[player.Nickname] = new HandHsMask
                {
                    FlopHandValueMask = GetHandValues(ZenreVex.Poker.Streets.Flop, player, board, hand.IsOmaha),
                    TurnHandValueMask = GetHandValues(ZenreVex.Poker.Streets.Turn, player, board, hand.IsOmaha),
                    RiverHandValueMask = GetHandValues(ZenreVex.Poker.Streets.River, player, board, hand.IsOmaha),
                    FlopBoardMask = BoardToMaskConverter.GetFlopMask(board),
                    TurnBoardMask = BoardToMaskConverter.GetTurnMask(board),
                    RiverBoardMask = BoardToMaskConverter.GetRiverMask(board)
                };
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HitCaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            // The dictionary indexer throws KeyNotFoundException for a nickname without known
            // cards, unlike HitsCase.
            return Compare(hsProxy, handMasks[nickname]);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            // An unknown nickname counts as a hit only when the filter has an empty expression,
            // matching HitCase; any hand-strength expression gives false with no mask.
            if (!handMasks.TryGetValue(nickname, out _)) return string.IsNullOrEmpty(hsProxy.Exression);
            var handMask = handMasks[nickname];
            return HitCase(hsProxy, handMask);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ZenreVex.Model.HandValues GetHandValues(ZenreVex.Poker.Streets street, ZenreVex.ParseAndProcess.PlayerInHand player, Board board, bool flag)
        {
            // The constructor only passes players with known cards, so None is not produced on
            // that path.
            return player.IsCardsKnown
                ? HandValueEvaluator.GetHandValueMask(player.PocketCards.Cards, board, street, flag)
                : HandValues.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HitCaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // Cell keys are replaced textually by bool.ToString values, True or False, which the
            // evaluator then reads.
            var exp = hsProxy.Exression;
            foreach (var cell in hsProxy.Cells)
            {
                exp = exp.Replace(cell.Key, Compare(cell.Value, handMask).Case.ToString());
            }
            var res = HandStrengthExpressionHelper.Evaluate(exp);

            var exOpp = hsProxy.Exression;
            foreach (var cell in hsProxy.Cells)
            {
                var hit = Compare(cell.Value, handMask);
                // A negated cell that needs a board hit and whose Opp is true becomes False as a
                // whole, e.g. !c1 turns into False rather than !True.
                if (cell.Value.RequiresBoardHit && exOpp.Contains("!" + cell.Key) && hit.Opp)
                {
                    exOpp = exOpp.Replace("!" + cell.Key, "False");
                }
                else
                {
                    exOpp = exOpp.Replace(cell.Key, hit.Opp.ToString());
                }
            }

            // Any remaining negated True stays true, so negation never turns an Opp match into a
            // miss for cells that do not require a board hit.
            exOpp = exOpp.Replace("!True", "True"); 
            // Opp is always true whenever Case is.
            return new HitCaseOpp { Case = res, Opp = res || HandStrengthExpressionHelper.Evaluate(exOpp) };
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // An empty expression places no restriction, so every hand hits.
            if (string.IsNullOrEmpty(hsProxy.Exression))
                return true;

            var exp = hsProxy.Exression;
            // A single cell is answered directly, skipping the string replacement and expression
            // evaluation.
            if (hsProxy.IsSingleCellExpression)
            {
                var firstCell = hsProxy.Cells.First();
                return HitCase(firstCell.Value, handMask);
            }
            
            foreach (var cell in hsProxy.Cells)
            {
                exp = exp.Replace(cell.Key, HitCase(cell.Value, handMask).ToString());
            }
            
            return HandStrengthExpressionHelper.Evaluate(exp);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            if (filterCellMask.FlopHandValueMask != HandValues.None)
            {
                // A street constraint fails when the AND of both masks has no flag set; streets
                // the filter leaves at None impose nothing.
                if ((handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= HandValues.None)
                    return false;
            }
            if (filterCellMask.TurnHandValueMask != HandValues.None)
            {
                if ((handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= HandValues.None)
                    return false;
            }
            if (filterCellMask.RiverHandValueMask != HandValues.None)
            {
                if ((handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= HandValues.None)
                    return false;
            }

            return CompareBoard(filterCellMask, handMask);
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HitCaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            bool hit;
            // Same street-by-street test as HitCase for a single cell, then the board check.
            if ((filterCellMask.FlopHandValueMask != HandValues.None && (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) <= HandValues.None) ||
                (filterCellMask.TurnHandValueMask != HandValues.None && (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) <= HandValues.None) ||
                (filterCellMask.RiverHandValueMask != HandValues.None && (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) <= HandValues.None))
            {
                hit = false;
            }
            else
            {
                hit = CompareBoard(filterCellMask, handMask);
            }

            // Opp holds when the cell hits, or when the board masks match and either the cell sets
            // no hand value or the player has any flop hand value at all.
            return new HitCaseOpp
            {
                Case = hit,
                Opp = hit ||
                      ((filterCellMask.FlopHandValueMask == HandValues.None &&
                        filterCellMask.TurnHandValueMask == HandValues.None &&
                        filterCellMask.RiverHandValueMask == HandValues.None) || handMask.FlopHandValueMask > HandValues.None) &&
                      CompareBoard(filterCellMask, handMask)
            };
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Flop and turn board masks must each share a flag with the player's masks when the
            // filter sets them; the river mask is then checked the same way.
            if (filterCellMask.FlopBoardMask != FlopBoard.None &&
                (handMask.FlopBoardMask & filterCellMask.FlopBoardMask) <= FlopBoard.None ||
                filterCellMask.TurnBoardMask != TurnBoard.None &&
                (handMask.TurnBoardMask & filterCellMask.TurnBoardMask) <= TurnBoard.None)
            {
                return false;
            }

            return (filterCellMask.RiverBoardMask == RiverBoard.None) ||
                   ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) > RiverBoard.None);
        }
    }
}
