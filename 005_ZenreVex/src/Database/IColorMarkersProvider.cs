using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Gives the colour marker of a single player or of an alias: the one the user set, or an
    /// automatic one for the game type.
    /// </summary>
    public interface IColorMarkersProvider
    {
        void SetMarker(NicknameRoom player, ColorMarker marker);

        ColorMarkerResult GetMarker(NicknameRoom player, GameTypeOption gametypeToCheckReg);

        ColorMarker GetMarkerSetByUser(NicknameRoom player);

        void SetMarker(PlayerAliasKey player, ColorMarker marker);

        ColorMarkerResult GetMarker(PlayerAliasKey player, GameTypeOption gametypeToCheckReg);

        ColorMarker GetMarkerSetByUser(PlayerAliasKey player);
    }
}
