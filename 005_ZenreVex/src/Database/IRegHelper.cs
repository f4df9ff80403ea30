/*
 * Answers whether a player is a reg for a game type option, found either by nickname and room or
 * by alias id.
 */
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public interface IRegHelper
    {
        bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption);
        bool IsReg(int aliasId, GameTypeOption gameTypeOption);
    }
}
