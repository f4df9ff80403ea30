using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Turn texture bits of the 2.0 hand strength cells, combined as flags. The turn card
	/// comes in groups (A: an ace, KJ: king to jack, TLower: ten or lower), which the converter
	/// turns into the TurnCard... members of the current TurnBoard; the other members keep their
	/// current names.
	/// </summary>
	[Flags]
	[ProtoContract]
	public enum TurnBoard : ulong
	{
		xxyz                     = 1 << 0,
		xxyy                     = 1 << 1,
		xxxy                     = 1 << 2,
		xxxx                     = 1 << 3,
		AllFourCardsOfOneSuit    = 1 << 4,
		TurnIsTheThirdCardOfSuit = 1 << 5,
		FourDifferentSuitOnBoard = 1 << 6,
		AllFourCardsInRow        = 1 << 7,
		AllFourCardsInRowWithGap = 1 << 8,
		TurnIsAnOverCard         = 1 << 9,
		AtLeast2CardsWith1Gap    = 1 << 10,
		A                        = 1 << 11,
		KJ                       = 1 << 12,
		TLower                   = 1 << 13,
		HighCardA                = 1 << 14,
		HighCardK                = 1 << 15,
		HighCardQ                = 1 << 16,
		HighCardJ                = 1 << 17,
		HighCardT                = 1 << 18,
		HighCard9                = 1 << 19,
		HighCard8                = 1 << 20,
		HighCard72               = 1 << 21,
		SecondCardK              = 1 << 22,
		SecondCardQ              = 1 << 23,
		SecondCardJ              = 1 << 24,
		SecondCardT              = 1 << 25,
		SecondCard9              = 1 << 26,
		SecondCard8              = 1 << 27,
		SecondCard72             = 1 << 28,
	}
}
