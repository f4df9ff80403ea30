using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The players of an alias's statistics.
    /// </summary>
    public class MultiplePlayerProvider : IPlayersProvider
    {
        private readonly List<NicknameRoom> players;

        public MultiplePlayerProvider(List<NicknameRoom> players)
        {
            this.players = players;
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return players;
        }
    }
}
