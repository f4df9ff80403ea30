using CalsaLiaLive;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One seat of a PokerMaster hand state. UserInfo is null for an empty seat. LRemainStacks is
    /// the stack behind, BetAmount what the player has put in on the current street.
    /// PoketCards is two characters per card, or empty while not shown.
    /// </summary>
    [ProtoContract]
    public class PMPlayerHandStateInfo
    {
        [ProtoMember(1)]
        public UserInfo UserInfo;

        [ProtoMember(2)]
        public bool IsDealer;

        [ProtoMember(3)]
        public UserGameRoles EGameRoles;

        [ProtoMember(4)]
        public UserGameStates GameState;

        [ProtoMember(5)]
        public long LRemainStacks;

        [ProtoMember(6)]
        public long BetAmount;

        [ProtoMember(7)]
        public string PoketCards;

        public string Nickname => UserInfo?.Nickname;

        /// <summary>
        /// The player's last action on the current street, null when none is known.
        /// </summary>
        public ActionType? LastAction => GameState.ToAction();

        /// <summary>
        /// A player sits here and takes part in the hand, rather than waiting or sitting out.
        /// </summary>
        public bool IsPlaying => UserInfo != null &&
                                 GameState != UserGameStates.Waiting &&
                                 GameState != UserGameStates.SitOut &&
                                 GameState != UserGameStates.WaitBB &&
                                 GameState != UserGameStates.WaitSB;

        public bool IsHero(long uuid)
        {
            return UserInfo != null && UserInfo.Uuid == uuid;
        }

        public override string ToString()
        {
            return $"{Nickname} {GameState} {EGameRoles}{(IsDealer ? " D" : null)} bet {BetAmount} ({LRemainStacks}) [{PoketCards}]";
        }
    }
}
