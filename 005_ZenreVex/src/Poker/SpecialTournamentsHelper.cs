using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Only PokerStars has special tournaments so far; the per-room table is a mutable static
    /// shared by all callers.
    /// </summary>
    public class SpecialTournamentsHelper
    {
        /// <summary>
        /// Each Room have its own set of special tournaments, because they have individual buy ins and currency.
        /// </summary>
        public static Dictionary<Rooms, List<SpecialTournamentInfo>> SpecialTrnies = new Dictionary<Rooms, List<SpecialTournamentInfo>>
        {
            {
                Rooms.PokerStars, new List<SpecialTournamentInfo>
                {
                    new SpecialTournamentInfo( "Sunday Million", 200, 15, Currencies.Dollar ),
                    new SpecialTournamentInfo( "The Big", 20, 2, Currencies.Dollar ),
                }
            },
        };


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<SpecialTournamentInfo> GetSpecialTournaments( Rooms room )
        {
            // What is returned for a room with no entry depends on GetValue.
            return SpecialTrnies.GetValue( room );
        }
    }
}
