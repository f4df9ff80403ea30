/*
 * Picks the hero's nickname for a room from the list of players at the table.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public interface IHeronameProvider
    {
        string GetHeroname(Rooms room, List<string> playersAtTheTable);
    }
}
