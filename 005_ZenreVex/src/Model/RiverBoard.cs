/*
 * Bit flags describing a five-card river board. They cover letter-pattern members such as xxyyz,
 * counts of flush cards, straight shapes, whether the river is an overcard, and buckets for the
 * river card and for the board's high and second cards. Being [Flags] over ulong, several members
 * combine in one value with bitwise OR and are tested with masks or HasFlag, and ProtoContract
 * marks the enum for protobuf-net. Bits 0 to 33 are in use, one bit per member, and None has none
 * of them set.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    [Flags]
    [ProtoContract]
    public enum RiverBoard : ulong
    {
        None = 0,
        xxyyz                       = 1 << 0, //tested
        xxxyz						= 1 << 1, //tested
        xxxyy                       = 1 << 2, //tested
        xxxxy                       = 1 << 3, //tested
        FiveFlushCardOnBoard        = 1 << 4, //tested
        FourFlushCardsOnBoard       = 1 << 5, //tested
        ThirdCardToFlush	        = 1 << 6, //tested
        StraightOnBoard             = 1 << 7, //tested
        FourCardInRowWith1Gap       = 1 << 8, //tested
        RiverIsOvercard	            = 1 << 9, //tested
        RiverCardA                  = 1 << 10, //tested
        RiverCardK                  = 1 << 11, //tested
        RiverCardQ                  = 1 << 12, //tested
        RiverCardJ                  = 1 << 13, //tested
        RiverCardT                  = 1 << 14, //tested
        RiverCard9                  = 1 << 15, //tested
        RiverCard8                  = 1 << 16, //tested
        RiverCard72                 = 1 << 17, //tested
        HighCardA                   = 1 << 18, //tested
        HighCardK                   = 1 << 19, //tested
        HighCardQ                   = 1 << 20, //tested
        HighCardJ                   = 1 << 21, //tested
        HighCardT                   = 1 << 22, //tested
        HighCard9                   = 1 << 23, //tested
        HighCard8                   = 1 << 24, //tested
        HighCard72                  = 1 << 25, //tested
        SecondCardK                 = 1 << 26, //tested
        SecondCardQ                 = 1 << 27, //tested
        SecondCardJ                 = 1 << 28, //tested
        SecondCardT                 = 1 << 29, //tested
        SecondCard9                 = 1 << 30, //tested
        /// <summary>
        /// From bit 31 on, the shift needs 1UL. As an int, 1 &lt;&lt; 31 is negative and cannot
        /// convert to ulong, and 1 &lt;&lt; 32 would wrap to 1 because an int shift uses only the
        /// low five bits of its count.
        /// </summary>
        SecondCard8                 = 1UL << 31, //tested
        SecondCard72                = 1UL << 32, //tested
        /// <summary>
        /// This member takes bit 33, after the card buckets; each value comes from its shift, not
        /// from where it is listed, so moving members leaves their values unchanged.
        /// </summary>
        FourCardsInARow				= 1UL << 33, //tested
    }
}
