using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Parsers;

namespace ZenreVex.DataView.HandList
{
    public class SingleFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly Poker.NicknameRoom _player;

        /// <summary>
        /// The same player is returned whatever hand is passed.
        /// </summary>
        public Poker.NicknameRoom GetFocusedPlayer(Hand hand)
        {
            return _player;
        }
    }
}
