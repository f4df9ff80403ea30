/*
 * Per-room protobuf settings, including the hero name, a time zone shift, a live hand directory
 * and a preferred seat for each table size.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Poker;
using ProtoBuf;
using System.Linq;

namespace ZenreVex.Config
{
[ProtoContract]
[ViewModel(typeof(PreferedSeatOptionViewModel))]
public class PreferedSeatOption
{
    [ProtoMember(1)]
    public int TableSize;
    [ProtoMember(2)]
    public int PreferedSeat;

    public PreferedSeatOption()
    {
    }

    public PreferedSeatOption(int tableSize, int preferedSeat)
    {
        TableSize = tableSize;
        PreferedSeat = preferedSeat;
    }
}

[ProtoContract]
public class RoomOptions
{
    [ProtoMember(1)]
    public Rooms Room;

    [ProtoMember(2)]
    public string HeroName;

    [ProtoMember(3)]
    public List<PreferedSeatOption> SeatOptions;

    [ProtoMember(4)]
    public int? CustomTimeZoneShiftHrs;

    [ProtoMember(5)]
    public string LiveHandsSavingDirectory;

    /// <summary>
    /// Uses the option for the exact table size, otherwise the option with the closest size: with
    /// options for 6 and 9 seats, an 8-seat table gets the 9-seat choice, at distance 1 against 2.
    /// SeatOptions must not be null.
    /// </summary>
    public int GetPreferedSeat(int tableSize)
    {
        PreferedSeatOption option = SeatOptions.FirstOrDefault(x => x.TableSize == tableSize) ??
            SeatOptions.WithMinValue(x => Math.Abs(x.TableSize - tableSize));

        return option.PreferedSeat;
    }
}
}
