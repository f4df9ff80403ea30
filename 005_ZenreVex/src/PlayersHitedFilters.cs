/*
 * Plain data holder that pairs a nickname with a list of integers.
 */
namespace ZenreVex
{
    using System.Collections.Generic;

    public class PlayersHitedFilters
    {
        public string Nickname;
        public List<int> HitedFilters = new List<int>();

        public PlayersHitedFilters(string nickname, List<int> hitedFilters)
        {
            this.Nickname = nickname;
            // Keeps the caller's list itself in place of the initializer's empty one, so a null
            // argument leaves this field null.
            this.HitedFilters = hitedFilters;
        }
    }
}
