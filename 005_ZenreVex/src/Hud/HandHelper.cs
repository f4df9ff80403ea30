using System.Linq;
using Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds processed copies of a hand cut at a given point, as the replayer shows them: the
    /// copy is parsed again from the hand history, its later actions and streets are removed and
    /// only then it is processed, so every figure of it is computed for that point of the hand.
    /// </summary>
    public static class HandHelper
    {
        /// <summary>
        /// The hand before any action: blinds posted, no board.
        /// </summary>
        public static Hand GetHandInInitialStateProcessed(Hand hand)
        {
            var clone = CloneUnprocessed(hand);

            var firstAction = clone.GetAllActions().FirstOrDefault();
            if (firstAction != null)
                clone.RemoveActionUntilIncluding(firstAction);

            CutToStreet(clone, Streets.Preflop);
            clone.IsInInitialState = true;

            return Process(clone);
        }

        /// <summary>
        /// The hand right after its action number actionIndex (in GetAllActions order), with the
        /// board dealt up to lastStreet.
        /// </summary>
        public static Hand GetPartialHandProcessed(Hand hand, int actionIndex, Streets lastStreet)
        {
            var clone = CloneUnprocessed(hand);

            var actions = clone.GetAllActions().ToList();
            if (actionIndex >= 0 && actionIndex + 1 < actions.Count)
                clone.RemoveActionUntilIncluding(actions[actionIndex + 1]);

            CutToStreet(clone, lastStreet);
            clone.IsInInitialState = actionIndex < 0;

            return Process(clone);
        }

        private static Hand CloneUnprocessed(Hand hand)
        {
            var clone = Hand.FromHandHistoryUnprocessed(hand.HH, hand.HhFormatRoom);
            clone.TableHwnd = hand.TableHwnd;
            clone.IsDynamic = hand.IsDynamic;
            clone.IdInDatabase = hand.IdInDatabase;
            return clone;
        }

        /// <summary>
        /// Drops the streets after the given one and the board cards not dealt yet on it.
        /// </summary>
        private static void CutToStreet(Hand hand, Streets street)
        {
            hand.StreetDatas.RemoveAll(x => x.Street > street);

            // Two characters per card: three cards on the flop, one more on each later street.
            var boardLength = street == Streets.Preflop ? 0 : (int)street * 2;
            if (hand.Board != null && hand.Board.Length > boardLength)
                hand.Board = hand.Board.Substring(0, boardLength);

            if (street != Streets.River)
                hand.IsPartial = true;
        }

        private static Hand Process(Hand hand)
        {
            return hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
        }
    }
}
