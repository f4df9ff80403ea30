using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Picks the player a hand is shown for; a default NicknameRoom means nobody.
    /// </summary>
    public interface IFocusedPlayerProvider
    {
        NicknameRoom GetFocusedPlayer(Hand hand);
    }
}
