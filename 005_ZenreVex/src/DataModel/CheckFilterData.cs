using System.Collections.Generic;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The result of checking one filter for one player of a hand, with everything the player's
    /// statistics of the filter are updated from (StatData.Update).
    /// </summary>
    public class CheckFilterData
    {
        public Filter Filter;
        public Hand Hand;
        public PlayerInHand PlayerInHand;

        /// <summary>
        /// Opp: the player had the opportunity the filter describes; Case: the player did it; Hit:
        /// the filter's actions were done, whatever the hand strength.
        /// </summary>
        public HitCaseOpp HitCaseOpp = new HitCaseOpp();

        /// <summary>
        /// The player's action at the filter's last player action: the action done when the filter
        /// hits, the action done instead of it when there was only the opportunity. Null when the
        /// filter has no player action.
        /// </summary>
        public ActionInHand HitedAction;

        public ActionTypes HitedActionType = ActionTypes.Null;

        /// <summary>
        /// Type of the last player action of the filter; null when the filter's rows end with
        /// different player actions.
        /// </summary>
        public ActionTypes? LastHerosActionTypeInFilter;

        /// <summary>
        /// The player's next action after HitedAction.
        /// </summary>
        public ActionInHand NextHerosAction;
        public ActionTypes? NextHerosActionType;

        /// <summary>
        /// The first non-fold action of another player after HitedAction.
        /// </summary>
        public ActionInHand NextVillainsAction;
        public ActionTypes? NextVillainsActionType;

        /// <summary>
        /// Amount the player won in the hand, in big blinds.
        /// </summary>
        public double AmountWon;

        /// <summary>
        /// What the player's action earned, in big blinds: the amount won plus what the player had
        /// already put in before it.
        /// </summary>
        public double ActionProfit;

        public bool IsPreflopFilter;

        /// <summary>
        /// The filter counts actions against the hero and the hand has a hero; HeroId tells which.
        /// </summary>
        public bool IsVsHero;
        public byte HeroId;

        /// <summary>
        /// Short ids of the postflop hand groups the player's hand is in; null when the player's
        /// cards are unknown.
        /// </summary>
        public List<ushort> HitedGroups;

        /// <summary>
        /// Short ids of the filter's board groups the board is in.
        /// </summary>
        public List<ushort> HitedBoardGroups;

        public List<BetSizingCheckData> BetSizingData = new List<BetSizingCheckData>();
    }
}
