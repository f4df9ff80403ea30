/*
 * Holds per-room settings: preferred seat by table size, hero name, time shift and live hands
 * folder. One shared instance is loaded on first use, and the list is serialized as protobuf
 * member 1. Load merges the stored list with the Rooms enum, adding default options for rooms the
 * file lacks and dropping entries whose room is not a Rooms value. Default builds the same kind of
 * list from scratch. The lookup methods find an entry by room and fall back to defaults or null
 * when none exists.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace ZenreVex.Config
{
    [Serializable]
    [global::Common.ConfigAttribute]
    [ViewModel(typeof(ConfigRoomsViewModel))]
    [ProtoContract]
    public class ConfigRooms : SingleFileObject<ConfigRooms>, global::Common.IHasDefault<ConfigRooms>
    {
        private static ConfigRooms _instance;
        public static ConfigRooms I
        {
            // Created on first read. If Load returns null, _instance stays null and the next read
            // tries loading again.
            get => _instance ?? (_instance = new ConfigRooms().Load());
        }

        [ProtoMember(1)]
        public List<RoomOptions> RoomsOptions;

        public override ConfigRooms Load()
        {
            var res = base.Load();
            if (res == null)
                return null;
            var availableRooms = EnumHelper.GetValues<Rooms>().ToList();
            // && binds tighter than ||. While ConfigRoomsRestrictions.IsAware is false, every enum
            // value gets options. Once it is true, PokerStars and Pacific are not re-added when
            // absent.
            foreach (var room in availableRooms.Where(x => x != Rooms.PokerStars && x != Rooms.Pacific || !ConfigRoomsRestrictions.IsAware))
            {
                if (res.RoomsOptions.Any(x => x.Room == room))
                    continue;
                res.RoomsOptions.Add(new RoomOptions { Room = room, SeatOptions = DefaultPreferedSeats });
            }
            // Entries whose Room is not among the enum's values are removed after the missing
            // rooms are filled in.
            res.RoomsOptions.Remove(x => !availableRooms.Contains(x.Room));
            return res;
        }

        public ConfigRooms Default()
        {
            return new ConfigRooms
            {
                RoomsOptions = EnumHelper.GetValues<Rooms>()
                    .NotEqual(Rooms.Unrecognized)
                    .Select(x =>
                    {
                        switch (x)
                        {
                            case Rooms.IPoker:
                                // DefaultPreferedSeats builds a new list on each read, so setting
                                // the 10-seat entry to 6 here changes only IPoker. Other rooms
                                // keep 5 for 10-seat tables.
                                var seats = DefaultPreferedSeats;
                                seats.First(y => y.TableSize == 10).PreferedSeat = 6;
                                return new RoomOptions
                                {
                                    Room = x,
                                    SeatOptions = seats,
                                };
                            default:
                                return new RoomOptions { Room = x, SeatOptions = DefaultPreferedSeats };
                        }
                        
                    })
                    .ToList()
            };
        }

        public static List<PreferedSeatOption> DefaultPreferedSeats => new List<PreferedSeatOption>
        {
            new PreferedSeatOption(2, 1),
            new PreferedSeatOption(3, 2),
            new PreferedSeatOption(4, 2),
            new PreferedSeatOption(6, 4),
            new PreferedSeatOption(9, 5),
            new PreferedSeatOption(10, 5),
        };

        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            var opt = RoomsOptions.FirstOrDefault(x => x.Room == room);
            // A room with no entry gets the default seat table instead of an error.
            if (opt == null)
                return new RoomOptions { SeatOptions = DefaultPreferedSeats }.GetPreferedSeat(tableSize);
            return opt.GetPreferedSeat(tableSize);
        }

        public string GetHeroname(Rooms room)
        {
            var opt = RoomsOptions.FirstOrDefault(x => x.Room == room);
            if (opt == null)
                return null;
            return opt.HeroName;
        }

        public int? GetCustomTimeShiftHours(Rooms room)
        {
            return RoomsOptions.FirstOrDefault(x => x.Room == room)?.CustomTimeZoneShiftHrs;
        }

        public void SetCustomTimShiftHours(Rooms room, int? value)
        {
            // Uses First, so it throws InvalidOperationException when the room has no entry,
            // unlike the getters, which return null.
            RoomsOptions.First(x => x.Room == room).CustomTimeZoneShiftHrs = value;
        }

        public string GetLiveHandsSavingDirectory(Rooms room)
        {
            var folder = RoomsOptions.FirstOrDefault(x => x.Room == room)?.LiveHandsSavingDirectory;
            // Only PokerMaster has a built-in folder. Other rooms without a setting return null.
            if (folder == null && room == Rooms.PokerMaster)
                folder = @"C:\PokerMasterHh";
            return folder;
        }
    }
}
