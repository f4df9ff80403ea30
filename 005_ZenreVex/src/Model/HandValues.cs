/*
 * Flags for what a holding makes with the board, ranging from air and high-card levels through
 * pairs and made hands to draws. As [Flags] over ulong, several values combine in one field with
 * bitwise OR, and ProtoContract marks the enum for protobuf-net. Bits 0 to 28 are in use, bits 29
 * to 33 are left free, and the last three members sit at bits 34 to 36.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    [Flags]
    [ProtoContract]
    public enum HandValues : ulong
    {
        None = 0,
        Air							= 1 << 0,
        Ahigh						= 1 << 1,
        Khigh						= 1 << 2,
        Qhigh						= 1 << 3,
        J2High						= 1 << 4,
        AirWithTwoOvercards			= 1 << 5,
        AirWithOneOvercard			= 1 << 6,
        AirWithNoOvercards			= 1 << 7,
        TopPair						= 1 << 8,
        MiddlePair					= 1 << 9,
        LowPair						= 1 << 10,
        TopPairTopKicker			= 1 << 11,
        TopPairSecondKicker			= 1 << 12,
        TopPairThirdOrLessKicker	= 1 << 13,
        MiddlePairTopKicker			= 1 << 14,
        OverPair					= 1 << 15,
        PocketMiddlePair			= 1 << 16,
        PocketLowPair				= 1 << 17,
        TwoPairs					= 1 << 18,
        Straight					= 1 << 19,	//flop or turn
        Flush						= 1 << 20,
        FullHouseOrQuads			= 1 << 21,
        ComboDrawWithPair			= 1 << 22,	
        ComboDrawWithoutPair		= 1 << 23,
        FlushDraw					= 1 << 24,
        StraightDraw				= 1 << 25,
        AhighFlushDraw				= 1 << 26,
        Gutshot						= 1 << 27,
        BackdoorFlushDraw			= 1 << 28,
        /// <summary>
        /// Shifts of 32 or more need 1UL: an int shift uses only the low five bits of the count, so
        /// 1 &lt;&lt; 34 would give 4 and collide with Khigh.
        /// </summary>
        Trips						= 1UL << 34,
        Set							= 1UL << 35,
        DoubleFlushDraw				= 1UL << 36
    }
}
