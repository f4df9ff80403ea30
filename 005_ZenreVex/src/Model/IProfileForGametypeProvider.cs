/*
 * Returns the HUD profile and the popup profile for a given game type.
 */
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public interface IProfileForGametypeProvider
    {
        HudProfile GetHudProfile(GameType hand);
        PopupProfile GetPopupProfile(GameType hand);
    }
}
