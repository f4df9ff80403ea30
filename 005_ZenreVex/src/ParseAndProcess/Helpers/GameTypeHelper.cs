using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public static class GameTypeHelper
    {
        /// <summary>
        /// The configured game type that the hand belongs to. When several match, the narrowest
        /// one (a subtype of every other match) wins; null when none matches.
        /// </summary>
        public static GameTypeOption GetGameTypeOption(Hand hand)
        {
            var hits = ConfigGameTypes.I.GameTypes.Where(x => x.GameType.Hits(hand)).ToList();

            return hits.FirstOrDefault(x => hits.All(y => y == x || x.GameType.IsSubtypeOf(y.GameType)))
                   ?? hits.FirstOrDefault();
        }
    }
}
