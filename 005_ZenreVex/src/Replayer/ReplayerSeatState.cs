using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One seat in one replayer step: the player's stack, bet, cards and status at that moment.
    /// Every step holds its own copies (see Clone), so earlier steps keep their values.
    /// </summary>
    public class ReplayerSeatState
    {
        public string Nickname { get; set; }

        public PlayerInHand Player { get; set; }

        public IPocketCards PocketCards { get; set; }

        /// <summary>
        /// Zero-based seat number on the table.
        /// </summary>
        public int SeatNmb { get; set; }

        public bool IsDealer { get; set; }

        public double Stacksize { get; set; }

        public double StacksizeInBB { get; set; }

        /// <summary>
        /// The stack at the start of the current street; a raise, which states the street total,
        /// is taken from it.
        /// </summary>
        public double InitialStacksizeOnStreet { get; set; }

        /// <summary>
        /// What the seat has put in on the current street; in the final state, what it won.
        /// </summary>
        public double BetAmount { get; set; }

        public double BetAmountInBB { get; set; }

        public bool IsActive { get; set; }

        public bool IsFolded { get; set; }

        public bool IsCardsVisible { get; set; }

        public bool IsCardsHidden { get; set; }

        /// <summary>
        /// True only in the step made by this seat's action.
        /// </summary>
        public bool DidActionLast { get; set; }

        public ActionInHand LastAction { get; set; }

        public ActionTypes LastActionType { get; set; }

        public string ColorMarker { get; set; }

        /// <summary>
        /// Chance to win in percents against the other visible hands; null when not counted.
        /// </summary>
        public double? EquityPercents { get; set; }

        public bool IsChipsReturnedAtEnd { get; set; }

        public double AmountInWonPot { get; set; }

        public ReplayerHandState ParentHandState { get; set; }

        /// <summary>
        /// What the seat's chips do in this step: in the final state a win or a refund, otherwise
        /// the kind of its last action; None before the seat has acted.
        /// </summary>
        public PlayerAction Action
        {
            get
            {
                if (ParentHandState != null && ParentHandState.IsFinalState)
                {
                    if (AmountInWonPot > 0)
                        return PlayerAction.Win;
                    if (IsChipsReturnedAtEnd)
                        return PlayerAction.Refund;
                }

                if (LastAction == null)
                    return PlayerAction.None;

                switch (LastActionType)
                {
                    case ActionTypes.Fold:
                        return PlayerAction.Fold;
                    case ActionTypes.Check:
                        return PlayerAction.Check;
                    case ActionTypes.Call:
                        return PlayerAction.Call;
                    case ActionTypes.Raise:
                        return PlayerAction.RaiseCallTo;
                    case ActionTypes.Bet:
                    case ActionTypes.Allin:
                    case ActionTypes.BigBlind:
                        return PlayerAction.Bet;
                    default:
                        return PlayerAction.None;
                }
            }
        }

        /// <summary>
        /// A copy of every value; the player, cards and last action are shared, not copied.
        /// </summary>
        public ReplayerSeatState Clone()
        {
            return (ReplayerSeatState)MemberwiseClone();
        }

        public ReplayerSeatState SetIsActive(bool isActive)
        {
            IsActive = isActive;
            return this;
        }

        public ReplayerSeatState SetDidActionLast(bool didActionLast)
        {
            DidActionLast = didActionLast;
            return this;
        }

        public ReplayerSeatState SetParenHandState(ReplayerHandState handState)
        {
            ParentHandState = handState;
            return this;
        }

        public override string ToString()
        {
            return $"{Nickname} ({Stacksize}): {BetAmount}";
        }
    }
}
