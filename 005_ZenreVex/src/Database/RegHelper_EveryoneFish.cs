using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reg helper for when no player statistics are at hand: nobody counts as a regular.
    /// </summary>
    public class RegHelper_EveryoneFish : IRegHelper
    {
        public bool IsReg(string nickname, Rooms room, GameTypeOption gameTypeOption)
        {
            return false;
        }

        public bool IsReg(int aliasId, GameTypeOption gameTypeOption)
        {
            return false;
        }
    }
}
