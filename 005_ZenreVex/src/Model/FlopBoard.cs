/*
 * Describes a three-card flop as bit flags, so one value can carry several traits at once: suit
 * patterns, connectedness patterns, and buckets for the high, second and third card. Traits are
 * combined with bitwise OR and tested with HasFlag or a mask. The ulong base gives room for 64
 * bits, although only bits 0 to 31 are used here. The ProtoContract attribute marks the enum for
 * protobuf-net.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    [Flags]
    [ProtoContract]
    public enum FlopBoard : ulong
    {
        /// <summary>
        /// None has no bits set, so it is also the value of default(FlopBoard).
        /// </summary>
        None = 0,
        ThreeOnBoard                     = 1 << 0,
        BoardPairedAboveThirdCard		 = 1 << 1,
        BoardPairedBelowThirdCard		 = 1 << 2,
        AllThreeCardsOfOneSuit			 = 1 << 3,
        ExactlyTwoCardsOfOneSuit		 = 1 << 4,
        AllThreeCardsOfDifferrentSuit    = 1 << 5,
        AllThreeCardsInARow				 = 1 << 6,
        CardsAreInARow1Gap				 = 1 << 7,
        CardsAreInARow2Gap				 = 1 << 8,
        AnyTwoCardsAreConnected			 = 1 << 9,
        TwoCardsAreGapped				 = 1 << 10,
        HighCardA                        = 1 << 11,
        HighCardK                        = 1 << 12,
        HighCardQ                        = 1 << 13,
        HighCardJ                        = 1 << 14,
        HighCardT                        = 1 << 15,
        HighCard9                        = 1 << 16,
        HighCard8                        = 1 << 17,
        HighCard72                       = 1 << 18,
        SecondCardK                      = 1 << 19,
        SecondCardQ                      = 1 << 20,
        SecondCardJ                      = 1 << 21,
        SecondCardT                      = 1 << 22,
        SecondCard9                      = 1 << 23,
        SecondCard8                      = 1 << 24,
        SecondCard72                     = 1 << 25,
        ThirdCardQ                       = 1 << 26,
        ThirdCardJ                       = 1 << 27,
        ThirdCardT                       = 1 << 28,
        ThirdCard9                       = 1 << 29,
        ThirdCard8                       = 1 << 30,
        /// <summary>
        /// As an int, 1 &lt;&lt; 31 is the constant -2147483648, which cannot convert to the ulong
        /// base, so the ul suffix makes the shift unsigned and gives 2147483648.
        /// </summary>
        ThirdCard72                      = 1ul << 31,
    }
}
