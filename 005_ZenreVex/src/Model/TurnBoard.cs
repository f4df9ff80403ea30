/*
 * Bit flags describing a four-card turn board. They cover letter-pattern members such as xxyz,
 * suit patterns, in-a-row shapes, whether the turn is an overcard, and buckets for the turn card
 * and for the board's high and second cards. As [Flags] over ulong, one value can hold several
 * members combined with bitwise OR, and ProtoContract marks the enum for protobuf-net. Bits 0 to
 * 33 are in use, one per member, and None is the empty set.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    [Flags]
    public enum TurnBoard : ulong
    {
        None = 0,
        xxyz                    = 1 << 0, //tested
        xxyy                    = 1 << 1, //tested
        xxxy                    = 1 << 2, //tested
        xxxx                    = 1 << 3, //tested
        AllFourCardsOfOneSuit	= 1 << 4, //tested
        TurnIsTheThirdCardOfSuit= 1 << 5, //tested
        FourDifferentSuitOnBoard= 1 << 6, //tested
        AllFourCardsInRow       = 1 << 7, //tested
        AllFourCardsInRowWithGap= 1 << 8, //tested
        TurnIsAnOverCard	    = 1 << 9, //tested
        AtLeast2CardsWith1Gap   = 1 << 10, //tested
        TurnCardA               = 1 << 11, //tested
        TurnCardK               = 1 << 12, //tested
        TurnCardQ               = 1 << 13, //tested
        TurnCardJ               = 1 << 14, //tested
        TurnCardT               = 1 << 15, //tested
        TurnCard9               = 1 << 16, //tested
        TurnCard8               = 1 << 17, //tested
        TurnCard72              = 1 << 18, //tested
        HighCardA               = 1 << 19, //tested
        HighCardK               = 1 << 20, //tested
        HighCardQ               = 1 << 21, //tested
        HighCardJ               = 1 << 22, //tested
        HighCardT               = 1 << 23, //tested
        HighCard9               = 1 << 24, //tested
        HighCard8               = 1 << 25, //tested
        HighCard72              = 1 << 26, //tested
        SecondCardK             = 1 << 27, //tested
        SecondCardQ             = 1 << 28, //tested
        SecondCardJ             = 1 << 29, //tested
        SecondCardT             = 1 << 30, //tested
        /// <summary>
        /// Bit 31 needs 1UL: as an int, 1 &lt;&lt; 31 is -2147483648, which the ulong base cannot
        /// take.
        /// </summary>
        SecondCard9             = 1UL << 31, //tested
        /// <summary>
        /// Counts of 32 and above also need 1UL, since an int shift uses only the low five bits of
        /// the count and 1 &lt;&lt; 32 would become 1, the same as xxyz.
        /// </summary>
        SecondCard8             = 1UL << 32, //tested
        SecondCard72            = 1UL << 33, //tested
    }
}
