/*
 * Finds the hero's screen name for one poker client by reading its window titles. GetHeronames
 * polls the windows of each matching process for a login marker in the title. GetHeroname caches
 * those names and returns the one seated at a given table, rescanning only when no cached name
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class HeroNameProviderPS : IHeronameProvider
    {
        private List<string> oldHeronames = new List<string>();

        public static int TimeoutToFindHeronameMs = 2000;

        public IEnumerable<string> GetHeronames()
        {
            foreach (var processId in WinApiHelper.GetProcessIds("PokerStars"))
            {
                string heroname = null;
                // Polls TimeoutToFindHeronameMs / 100 times with 100 ms pauses. A value of 2000
                // gives 20 tries, about two seconds per process. Integer division means any value
                // under 100 gives zero tries and no names.
                for (var i = 0; i < TimeoutToFindHeronameMs / 100; i++)
                {
                    foreach (var handle in WinApiHelper.GetWindowsByProcess(processId))
                    {
                        var title = WinApiHelper.GetWindowTitle(handle);
                        if (title.Contains("Logged In as "))
                        {
                            heroname = title.FromFirstToEnd("Logged In as ").Trim();
                            break;
                        }
                    }

                    if (heroname == null)
                        Task.Delay(100).Wait();
                    else
                    {
                        yield return heroname;
                        // At most one name is yielded per process. The sequence is lazy, so the
                        // blocking waits happen while the caller enumerates it.
                        break;
                    }
                }
            }
        }

        public string GetHeronameFromLobbyTitle()
        {
            string title;
            var hwnd = WinApiHelper.FindTable(x => x.Contains("PokerStars Lobby"), "#32770");
            title = WinApiHelper.GetWindowTitle(hwnd);

            // Contains compares case-sensitively, so this matches only the marker spelled with a
            // lower-case "in".
            if (title.Contains("Logged in as "))
                return title.FromFirstToEnd("Logged in as ").Trim();

            return null;
        }

        public string GetHeroname(Rooms room, List<string> playersAtTheTable)
        {
            if (playersAtTheTable == null)
                throw new System.ArgumentNullException(nameof(playersAtTheTable));
            if (room != Rooms.PokerStars)
                throw new System.InvalidOperationException("PS heroname provider can't provide heroname for room = " + room);

            var heroname = oldHeronames.FirstOrDefault(x => playersAtTheTable.Contains(x));
            if (heroname == null)
            {
                // The cache is replaced, not merged, so names from clients no longer running drop
                // out. Example: with cache [A] and table [B, C], the rescan gives [B] and B is
                // returned. If no scanned name is seated, null is returned.
                oldHeronames = GetHeronames().ToList();
                heroname = oldHeronames.FirstOrDefault(x => playersAtTheTable.Contains(x));
            }

            return heroname;
        }
    }
}
