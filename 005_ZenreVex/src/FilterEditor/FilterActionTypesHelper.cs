/*
 * Converts in both directions between a poker ActionTypes value plus a player-or-villain flag and
 * the single combined FilterActionTypes value. GetType merges the two inputs into one enum value.
 * GetActionType drops the side, and IsPlayersAction recovers it, so for the five handled actions
 * the pair is restored. For example, GetType(Bet, false) gives VillainBets, which maps back to Bet
 * and false.
 */
using ZenreVex.Poker;
using System;

namespace ZenreVex.FilterEditor
{
    public static class FilterActionTypesHelper
    {
        /// <summary>
        /// The isPlayersAction flag selects one of two parallel switches, so (Call, false) returns
        /// VillainCalls and (Call, true) returns PlayerCalls. Only Bet, Call, Check, Fold and Raise
        /// are mapped.
        /// </summary>
        public static FilterActionTypes GetType(ActionTypes actionType, bool isPlayersAction)
        {
            if (isPlayersAction)
            {
                switch (actionType)
                {
                    case ActionTypes.Bet:
                        return FilterActionTypes.PlayerBets;

                    case ActionTypes.Call:
                        return FilterActionTypes.PlayerCalls;

                    case ActionTypes.Check:
                        return FilterActionTypes.PlayerChecks;

                    case ActionTypes.Fold:
                        return FilterActionTypes.PlayerFolds;

                    case ActionTypes.Raise:
                        return FilterActionTypes.PlayerRaises;
                }
            }
            else
            {
                switch (actionType)
                {
                    case ActionTypes.Bet:
                        return FilterActionTypes.VillainBets;

                    case ActionTypes.Call:
                        return FilterActionTypes.VillainCalls;

                    case ActionTypes.Check:
                        return FilterActionTypes.VillainChecks;

                    case ActionTypes.Fold:
                        return FilterActionTypes.VillainFolds;

                    case ActionTypes.Raise:
                        return FilterActionTypes.VillainRaises;
                }
            }

            // Reached for any other ActionTypes value in either branch, because neither switch has
            // a default case.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both the Player and the Villain variant of an action map to the same ActionTypes, so the
        /// side is lost here and must be read with IsPlayersAction.
        /// </summary>
        public static ActionTypes GetActionType(this FilterActionTypes filterActionType)
        {
            switch (filterActionType)
            {
                case FilterActionTypes.PlayerBets:
                case FilterActionTypes.VillainBets:
                    return ActionTypes.Bet;

                case FilterActionTypes.PlayerCalls:
                case FilterActionTypes.VillainCalls:
                    return ActionTypes.Call;

                case FilterActionTypes.PlayerChecks:
                case FilterActionTypes.VillainChecks:
                    return ActionTypes.Check;

                case FilterActionTypes.PlayerRaises:
                case FilterActionTypes.VillainRaises:
                    return ActionTypes.Raise;

                case FilterActionTypes.PlayerFolds:
                case FilterActionTypes.VillainFolds:
                    return ActionTypes.Fold;
                
                // Any FilterActionTypes value outside the ten paired ones has no action mapping
                // and throws.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns true only for the five Player values. Every other value, Villain or otherwise,
        /// returns false instead of throwing.
        /// </summary>
        public static bool IsPlayersAction(this FilterActionTypes filterActionType)
        {
            return filterActionType == FilterActionTypes.PlayerBets
                || filterActionType == FilterActionTypes.PlayerCalls
                || filterActionType == FilterActionTypes.PlayerChecks
                || filterActionType == FilterActionTypes.PlayerRaises
                || filterActionType == FilterActionTypes.PlayerFolds;
        }
    }
}
