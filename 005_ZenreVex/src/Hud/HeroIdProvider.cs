using System.Linq;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Numbers the heroes, so statistics gathered against a hero can be kept apart per hero: a
    /// hero gets its place in the list of configured heroes, counted from 1; 0 stands for no hero.
    /// </summary>
    public class HeroIdProvider
    {
        public static byte GetHeroId(string nickname, Rooms room)
        {
            if (nickname == null)
                return 0;

            var heroes = ConfigHeronames.I.GetAllHeros();
            var index = heroes.FindIndex(x => x.Nickname == nickname && x.Room == room);
            return index < 0 || index >= byte.MaxValue ? (byte)0 : (byte)(index + 1);
        }
    }
}
