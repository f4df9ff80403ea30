using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The players of a single player's statistics: the player himself.
    /// </summary>
    public class SinglePlayersProvider : IPlayersProvider
    {
        private readonly NicknameRoom player;

        public SinglePlayersProvider(NicknameRoom player)
        {
            this.player = player;
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            yield return player;
        }
    }
}
