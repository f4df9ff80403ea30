using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Flop texture bits of the 2.0 hand strength cells, combined as flags. Ranks of the
	/// first, second and third card come in groups (HighCardQJ: the highest card is a queen or a
	/// jack, HighCard72: seven to deuce), which the converter splits into the single ranks of the
	/// current FlopBoard; the other members keep their current names.
	/// </summary>
	[Flags]
	[ProtoContract]
	public enum FlopBoard : ulong
	{
		ThreeOnBoard                  = 1 << 0,
		BoardPairedAboveThirdCard     = 1 << 1,
		BoardPairedBelowThirdCard     = 1 << 2,
		AllThreeCardsOfOneSuit        = 1 << 3,
		ExactlyTwoCardsOfOneSuit      = 1 << 4,
		AllThreeCardsOfDifferrentSuit = 1 << 5,
		AllThreeCardsInARow           = 1 << 6,
		CardsAreInARow1Gap            = 1 << 7,
		CardsAreInARow2Gap            = 1 << 8,
		AnyTwoCardsAreConnected       = 1 << 9,
		TwoCardsAreGapped             = 1 << 10,
		HighCardA                     = 1 << 11,
		HighCardK                     = 1 << 12,
		HighCardQJ                    = 1 << 13,
		HighCardT8                    = 1 << 14,
		HighCard98                    = 1 << 15,
		HighCard72                    = 1 << 16,
		SecondCardK                   = 1 << 17,
		SecondCardQJ                  = 1 << 18,
		SecondCardT8                  = 1 << 19,
		SecondCard98                  = 1 << 20,
		SecondCard72                  = 1 << 21,
		ThirdCardQJ                   = 1 << 22,
		ThirdCardT8                   = 1 << 23,
		ThirdCard72                   = 1 << 24,
	}
}
