using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;


namespace ZenreVex.Poker
{
    /// <summary>
    /// Provides Rooms utility methods
    /// </summary>
    public static class RoomsHelper
    {
        /// <summary>
        /// enumerates all Rooms except Unrecognized
        /// </summary>
        public static IEnumerable<Rooms> AllRooms => EnumHelper.GetValues<Rooms>().NotEqual( Rooms.Unrecognized );

        /// <summary>
        /// Returns rooms count (except invalid)
        /// </summary>
        public static int RoomsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The count is cached on first read, which holds because enum values are fixed at
                // compile time.
                if( m_roomsCount.HasValue == false )
                    m_roomsCount = AllRooms.Count();

                return m_roomsCount.Value;
            }
        }

        /// <summary>
        /// Returns Room enum from its abbreviation which is uniquely determines some room's poker network software
        /// </summary>
        /// <param name="abbreviation"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms RoomFromAbbreviation( this string abbreviation )
        {
            // A null abbreviation makes the dictionary lookup throw ArgumentNullException;
            // IsRoomAbbreviation returns false for null instead.
            if( GetRoomsDictionary().TryGetValue( abbreviation, out var room ) == false )
                throw new System.InvalidOperationException( $"Room with abbreviation {abbreviation} not found" );

            return room;
        }


        /// <summary>
        /// Checks if string is room abbreviation
        /// </summary>
        /// <param name="abbreviation"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRoomAbbreviation( this string abbreviation )
        {
            if( abbreviation == null )
                return false;

            return GetRoomsDictionary().ContainsKey( abbreviation );
        }


        /// <summary>
        /// Gets rooms gamestrees in priority order(so first in list - most used rooms)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<Rooms> RoomsSortedByPriority()
        {
            var rooms = new List<Rooms>();

            // High-priority rooms keep enum order and come first. Low-priority rooms follow,
            // sorted by full name. Rooms of any other priority are left out.
            foreach( var room in EnumHelper.GetValues<Rooms>().Where( x => x.Priority() == RoomsPriority.High ) )
                rooms.Add( room );

            var rooms2 = new List<Rooms>();
            foreach( var room in EnumHelper.GetValues<Rooms>().Where( x => x.Priority() == RoomsPriority.Low ) )
                rooms2.Add( room );

            rooms2.SortBy( x => x.FullName() );
            // Union keeps the first sequence ahead and drops repeats.
            return rooms.Union( rooms2 );
        }


        /// <summary>
        /// A dictionary to perform conversion from rooms string into Rooms
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, Rooms> GetRoomsDictionary()
        {
            // The dictionary is built on first use from every enum value, including Unrecognized;
            // two rooms with the same abbreviation would make ToDictionary throw.
            if( m_dicRoomAbbreviation == null )
                m_dicRoomAbbreviation = EnumHelper.GetValues<Rooms>().ToDictionary( x => x.ToAbbreviation(), x => x );

            return m_dicRoomAbbreviation;
        }


        /// <summary>
        /// This is built once when the type initializes and, like AllRooms, excludes Unrecognized.
        /// </summary>
        public static List<Rooms> AllSupportedRooms = EnumHelper.GetValues<Rooms>().Where( p => p != Rooms.Unrecognized ).ToList();

        private static Dictionary<string, Rooms> m_dicRoomAbbreviation;
        private static int? m_roomsCount;
    }

    /// <summary>
    /// Defines how to compare rooms to sort
    /// </summary>
    public class RoomsPriorityComparer : IComparer<Rooms>
    {
        /// <summary>
        /// Compares rooms basing on their priorities
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare( Rooms x, Rooms y )
        {
            // Unrecognized sorts before every other room.
            if (x == Rooms.Unrecognized)
                return -1;

            if (y == Rooms.Unrecognized)
                return 1;

            var xRoomPriority = x.Priority();
            var yRoomPriority = y.Priority();
            if( xRoomPriority != yRoomPriority )
                return -xRoomPriority.CompareTo( yRoomPriority );

            // Rooms with a non-default priority sort by full name, descending ordinal order.
            if( xRoomPriority != default( RoomsPriority ) )
                return -string.Compare( x.FullName(), y.FullName(), System.StringComparison.Ordinal );

            // Among default-priority rooms, PokerStars sorts last; the rest sort in descending
            // enum order.
            if (x == Rooms.PokerStars)
                return 1;

            if (y == Rooms.PokerStars)
                return -1;

            return -x.CompareTo( y );
        }
    }
}
