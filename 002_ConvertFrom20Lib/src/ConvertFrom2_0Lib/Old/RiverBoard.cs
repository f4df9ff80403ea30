using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// River texture bits of the 2.0 hand strength cells, combined as flags. The river card
	/// comes in groups (A: an ace, KJ: king to jack, TLower: ten or lower), which the converter
	/// turns into the RiverCard... members of the current RiverBoard; the other members keep their
	/// current names.
	/// </summary>
	[Flags]
	[ProtoContract]
	public enum RiverBoard : ulong
	{
		xxyyz                 = 1 << 0,
		xxxyz                 = 1 << 1,
		xxxyy                 = 1 << 2,
		xxxxy                 = 1 << 3,
		FiveFlushCardOnBoard  = 1 << 4,
		FourFlushCardsOnBoard = 1 << 5,
		ThirdCardToFlush      = 1 << 6,
		StraightOnBoard       = 1 << 7,
		FourCardInRowWith1Gap = 1 << 8,
		RiverIsOvercard       = 1 << 9,
		A                     = 1 << 10,
		KJ                    = 1 << 11,
		TLower                = 1 << 12,
		HighCardA             = 1 << 13,
		HighCardK             = 1 << 14,
		HighCardQ             = 1 << 15,
		HighCardJ             = 1 << 16,
		HighCardT             = 1 << 17,
		HighCard9             = 1 << 18,
		HighCard8             = 1 << 19,
		HighCard72            = 1 << 20,
		SecondCardK           = 1 << 21,
		SecondCardQ           = 1 << 22,
		SecondCardJ           = 1 << 23,
		SecondCardT           = 1 << 24,
		SecondCard9           = 1 << 25,
		SecondCard8           = 1 << 26,
		SecondCard72          = 1 << 27,
		FourCardsInARow       = 1 << 28,
	}
}
