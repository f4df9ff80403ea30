/*
 * Holds one step of a replayed poker hand: the seats, the board cards, the pot in chips and in big
 * blinds, the street, flags for first, final and board-dealing steps, and the last action. An
 * optional second board for run-it-twice hands can also be attached. ToString shows the board
 * cards on board-dealing steps and the last action on every other step.
 */
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;
using System.Windows.Controls;
using System.Windows;
using System.Security.Principal;
using ZenreVex.Common;
using Common;

namespace ZenreVex.Replayer
{
    public class ReplayerRunItTwiceBoardState
    {
        public List<Card> FirstRunCards { get; set; }
        public List<Card> SecondRunCards { get; set; }
    }

    public class ReplayerHandState
    {
        public int StateIndex { get; set; }
        public List<ReplayerSeatState> Seats = new List<ReplayerSeatState>();
        public List<Card> BoardCards { get; set; }
        public double Pot { get; set; }
        public double PotInBB { get; set; }
        public double InitialPot { get; set; }
        public double InitialPotInBB { get; set; }
        public PotOdds PotOdds { get; set; }
        public bool IsFinalState { get; set; }
        public bool IsBoardDealingState { get; set; }
        public Streets Street { get; set; }

        public bool IsFirstState { get; set; }
        public ActionInHand LastActionInHand { get; set; }

        public ReplayerRunItTwiceBoardState RunItTwiceBoardState { get; set; }
        /// <summary>
        /// True exactly when a run-it-twice board is attached, so setting RunItTwiceBoardState is
        /// the only way to mark a hand as run twice.
        /// </summary>
        public bool IsRunningTwice
        {
            get { return RunItTwiceBoardState != null; }
        }

        /// <summary>
        /// Finds the first seat whose nickname matches exactly, case included, and returns null
        /// when no seat matches.
        /// </summary>
        public ReplayerSeatState GetSeatState(string nickname)
        {
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }

        public override string ToString() {
            // On board-dealing steps BoardCards must be non-null, and on other steps
            // LastActionInHand must be non-null.
            if (IsBoardDealingState) {
                return BoardCards.AggregateToStr(x => x.Abbreviation, " ");
            }
            else {
                return LastActionInHand.ToString();
            }
        }


    }
}
