/*
 * Focused-player provider that ignores the hand and returns the NicknameRoom it was constructed
 * with, which is null if null was passed.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class SingleFocusedPlayerProvider : IFocusedPlayerProvider
    {
        private readonly Poker.NicknameRoom _player;

        public SingleFocusedPlayerProvider(Poker.NicknameRoom player)
        {
            _player = player;
        }

        public Poker.NicknameRoom GetFocusedPlayer(Hand hand)
        {
            return _player;
        }
    }
}
