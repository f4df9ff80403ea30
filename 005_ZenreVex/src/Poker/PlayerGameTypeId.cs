/*
 * Key that combines a player alias with a game type id.
 */
using ZenreVex.Model;

namespace ZenreVex.Poker
{
    public struct PlayerGameTypeId
    {
        public PlayerAliasKey PlayerAliasKey;
        public int GameTypeId;
    }
}
