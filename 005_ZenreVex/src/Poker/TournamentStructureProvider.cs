/*
 * Gives the fraction of a sit-and-go prize pool paid to a finishing place. Heads-up and
 * double-or-nothing games are worked out by formula before any table is read. Every other game
 * looks up a fixed per-room list of payouts by table size and place. A room, table size or place
 * with no matching entry pays 0.
 */
using Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public partial class TournamentStructureProvider
    {
        private partial class StructureItem
        {
            public readonly int TableSize;
            public readonly int Place;
            /// <summary>
            /// Stored as a fraction of the pool, not a percent, so 1.0 means the whole pool.
            /// </summary>
            public readonly double PrizePercentage;
        }

        /// <summary>
        /// Within each room, the entries for one table size add up to 1.0. For example, PokerStars
        /// six-handed pays 0.65 to first and 0.35 to second. Places not listed pay nothing.
        /// </summary>
        private static Dictionary<Rooms, List<StructureItem>> structure = new Dictionary<Rooms, List<StructureItem>>()
        {
            { Rooms.PokerStars, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(6, 2, 0.35),
                 new StructureItem(6, 1, 0.65),
                 new StructureItem(9, 1, 0.50),
                 new StructureItem(9, 2, 0.3),
                 new StructureItem(9, 3, 0.2)
            }},
            { Rooms.PartyPoker, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(6, 2, 0.40),
                 new StructureItem(6, 1, 0.60),
                 new StructureItem(10, 1, 0.50),
                 new StructureItem(10, 2, 0.3),
                 new StructureItem(10, 3, 0.2)
            }},
            { Rooms.Pacific, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(9, 1, 0.50),
                 new StructureItem(9, 2, 0.30),
                 new StructureItem(9, 3, 0.20),
                 new StructureItem(10, 1, 0.50),
                 new StructureItem(10, 2, 0.30),
                 new StructureItem(10, 3, 0.20)
            }},
            { Rooms.IPoker, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(6, 2, 0.30),
                 new StructureItem(6, 1, 0.70),
                 new StructureItem(9, 1, 0.50),
                 new StructureItem(9, 2, 0.30),
                 new StructureItem(9, 3, 0.20)
            }},
            { Rooms.WinningPokerNetwork, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(6, 2, 0.35),
                 new StructureItem(6, 1, 0.65),
                 new StructureItem(9, 1, 0.50),
                 new StructureItem(9, 2, 0.30),
                 new StructureItem(9, 3, 0.20)
            }},
            { Rooms.Winamax, new List<StructureItem>{
                 new StructureItem(3, 1, 1.0),
                 new StructureItem(5, 2, 0.35),
                 new StructureItem(5, 1, 0.65),
                 new StructureItem(6, 2, 0.35),
                 new StructureItem(6, 1, 0.65),
                 new StructureItem(10, 1, 0.50),
                 new StructureItem(10, 2, 0.30),
                 new StructureItem(10, 3, 0.20),
                new StructureItem(9, 1, 0.50),
                 new StructureItem(9, 2, 0.30),
                 new StructureItem(9, 3, 0.20)
            }},
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetPrizePercentage(Rooms room, HandTournamentInfo info, int place)
        {
            // With two players the winner takes the whole pool and any other place gets 0,
            // whatever the room.
            if (info.TableSize == 2)
                return place == 1 ? 1.0 : 0;

            if (info.IsDoubleOrNothing)
            {
                // The top half of the field splits the pool evenly. With TableSize 10, places 1 to
                // 5 each get 2/10 = 0.2. With TableSize 9, integer division gives 4, so places 1
                // to 4 each get 2/9 (about 0.222).
                if (place > info.TableSize / 2)
                    return 0;
                else
                    return 2d / info.TableSize;
            }

            // When the lookup yields null for the room, the place pays 0.
            var structureItems = structure.GetValue(room);
            if (structureItems == null)
                return 0;
                
            // Both the table size and the place must match. For example, PartyPoker with TableSize
            // 10 and place 2 gives 0.3, while PokerStars with TableSize 10 finds no entry and
            // returns 0.
            var item = structureItems.FirstOrDefault(x => x.TableSize == info.TableSize && x.Place == place);
            if (item == null)
                return 0;
            else
                return item.PrizePercentage;
        }
    }
}
