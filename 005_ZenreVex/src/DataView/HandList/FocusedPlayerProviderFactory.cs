/*
 * Chooses which focused-player provider a statistics view uses. Hero mode fixes the focus on the
 * hero player. An alias key gets an alias-based provider. Otherwise the focus is the key's single
 * player.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    public class FocusedPlayerProviderFactory
    {
        public static IFocusedPlayerProvider FromContext(StatisticsViewData data, StatisticsViewContext context)
        {
            // Hero mode is checked first, so it wins even when the data's player key is an alias.
            if(context.IsHerosStatisticsMode)
            {
                return new SingleFocusedPlayerProvider(context.HeroPlayer);
            }
            else if(data.PlayerAliasKey.IsAlias)
            {
                return new PlayerAliasKeyFocusedPlayerProvider(data.PlayerAliasKey);
            }
            else
            {
                return new SingleFocusedPlayerProvider(data.PlayerAliasKey.SinglePlayer);
            }
        }
    }
}
