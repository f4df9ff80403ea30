/*
 * Resolves the HUD and popup profile configured for a game type. If that fails, it falls back to
 * the first stored profile and then to a newly created default, so neither method returns null.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public class ProfilesForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameType gameType)
        {
            // A configured id with no stored profile falls through to the next option.
            return ConfigGameTypes.I.GetHudProfileId(gameType).GetEntity<HudProfile>() ??
                Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault() ??
                new HudProfile();
        }

        public PopupProfile GetPopupProfile(GameType gameType)
        {
            return ConfigGameTypes.I.GetPopupProfileId(gameType).GetEntity<PopupProfile>() ??
                   Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault() ??
                   new PopupProfile();
        }
    }
}
