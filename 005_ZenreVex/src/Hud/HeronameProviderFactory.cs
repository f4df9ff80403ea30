using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Gives the hero name provider of a room. PokerStars reads the account name from the client's
    /// window titles; the other rooms learn hero names from the hands auto-imported for them. One
    /// provider per room is kept, so the names it has learnt are not lost.
    /// </summary>
    public static class HeronameProviderFactory
    {
        private static readonly Dictionary<Rooms, IHeronameProvider> Providers = new Dictionary<Rooms, IHeronameProvider>();

        public static IHeronameProvider GetHeronameProvider(Rooms room)
        {
            lock (Providers)
            {
                if (!Providers.TryGetValue(room, out var provider))
                {
                    provider = room == Rooms.PokerStars
                        ? (IHeronameProvider)new HeroNameProviderPS()
                        : new HeroNameProviderByHh(room);
                    Providers.Add(room, provider);
                }

                return provider;
            }
        }
    }
}
