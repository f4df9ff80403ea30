using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// One player, or several (an alias), whose statistics or hands are shown together.
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
