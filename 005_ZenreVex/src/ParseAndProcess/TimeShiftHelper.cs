/*
 * Shifts a played date by a whole number of hours per room. The hours come from ConfigRooms'
 * custom setting, or else a built-in default, and are cached per room under a lock. The cache is
 * emptied whenever the ConfigRooms singleton changes, so new settings apply on the next call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public static class TimeShiftHelper
    {
        public static Dictionary<Rooms, int>  _shiftsCache;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TimeShiftHelper()
        {
            _shiftsCache = new Dictionary<Rooms, int>();

            EventAggregator.GetEvent<SingletonChanged<ConfigRooms>>().Subscribe(x => ClearCache());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ClearCache()
        {
            lock (_shiftsCache)
            {
                _shiftsCache.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetShifted(this DateTime datePlayed, Rooms room)
        {
            int shift;
            lock (_shiftsCache)
            {
                // A cached shift is reused as is, so the local offset read for PokerStars or
                // IPoker stays fixed until the cache is cleared.
                if (_shiftsCache.TryGetValue(room, out shift))
                {
                    return datePlayed.AddHours(shift);
                }
                else
                {
                    shift = ConfigRooms.I.GetCustomTimeShiftHours(room) ?? GetDefaultTimeShift(room);
                    _shiftsCache.Add(room, shift);
                    return datePlayed.AddHours(shift);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDefaultTimeShift(Rooms room)
        {
            switch (room)
            {
                case Rooms.PokerStars:
                case Rooms.IPoker:
                    // For example, a local offset of +3 hours yields 3, which moves the date
                    // forward three hours.
                    return (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalHours.Rounded();
            }

            return 0;
        }
    }
}
