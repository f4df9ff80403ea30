/*
 * Names the action kinds a filter can test (call, raise, check, bet and fold), each in a player
 * form and a villain form.
 */
using ZenreVex.Common;

namespace ZenreVex.FilterEditor
{
    public enum FilterActionTypes
    {
        PlayerCalls,
        PlayerRaises,
        PlayerChecks,

        PlayerBets,

        PlayerFolds,
        VillainCalls,
        VillainRaises,
        VillainChecks,

        VillainBets,

        VillainFolds
    }
}
