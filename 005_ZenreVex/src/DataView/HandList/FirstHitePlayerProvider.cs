/*
 * Picks the focused player for a hand: the first player nickname from the injected players
 * provider, paired with the hand's room. When the provider finds no nickname, an empty
 * NicknameRoom is returned rather than null.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class FirstHitePlayerProvider : IFocusedPlayerProvider
    {
        private readonly IPlayersProvider _iPlayersProvider;

        public FirstHitePlayerProvider(IPlayersProvider iPlayersProvider)
        {
            this._iPlayersProvider = iPlayersProvider;
        }

        public Poker.NicknameRoom GetFocusedPlayer(Hand hand)
        {
            var nickname = _iPlayersProvider.GetFirstPlayerNickname(hand);

            if(nickname != null)
            {
                var nicknameRoom = new Poker.NicknameRoom();
                nicknameRoom.Nickname = nickname;
                nicknameRoom.Room = hand.Room;
                return nicknameRoom;
            }
            else
            {
                // Callers always get an object back, but its nickname and room are left unset.
                return new Poker.NicknameRoom();
            }
        }
    }
}
