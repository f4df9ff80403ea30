using System.Linq;
using CalsaLiaLive;

namespace CalsaLia.PokerMasterCore.Packets
{
    public static class PacketsExtensions
    {
        /// <summary>
        /// Stages before anything is posted, when a hand shows only its seats and roles.
        /// </summary>
        public static bool IsInitialState(this HandStates state)
        {
            return state <= HandStates.NewBetting;
        }

        /// <summary>
        /// Stages before any ante or blind is posted.
        /// </summary>
        public static bool PreceedsAnyInvestments(this HandStates state)
        {
            return state <= HandStates.NewBetting;
        }

        /// <summary>
        /// The action a player state stands for. AllIn doesn't tell a bet from a call or a raise,
        /// so it gives null like the states without an action.
        /// </summary>
        public static ActionType? ToAction(this UserGameStates state)
        {
            switch (state)
            {
                case UserGameStates.Check:
                    return ActionType.Check;
                case UserGameStates.Fold:
                    return ActionType.Fold;
                case UserGameStates.Call:
                    return ActionType.Call;
                case UserGameStates.Bet:
                    return ActionType.Bet;
                case UserGameStates.Raise:
                    return ActionType.Raise;
                default:
                    return null;
            }
        }

        public static bool IsOmaha(this GameRoomTypes gameType)
        {
            return gameType == GameRoomTypes.Omaha || gameType == GameRoomTypes.OmahaTourney;
        }

        public static bool IsTourney(this GameRoomTypes gameType)
        {
            return gameType == GameRoomTypes.HoldemTourney || gameType == GameRoomTypes.OmahaTourney;
        }

        public static PMPlayerHandStateInfo FindBigBlindPlayer(this SCGameRoomStateChange scState)
        {
            return scState.HandStateInfo.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.EGameRoles == UserGameRoles.BigBlind);
        }

        public static PMPlayerHandStateInfo FindSmallBlindPlayer(this SCGameRoomStateChange scState)
        {
            return scState.HandStateInfo.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.EGameRoles == UserGameRoles.SmallBlind);
        }

        public static PMPlayerHandStateInfo FindStraddlePlayer(this SCGameRoomStateChange scState)
        {
            return scState.HandStateInfo.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.EGameRoles == UserGameRoles.Straddle);
        }
    }
}
