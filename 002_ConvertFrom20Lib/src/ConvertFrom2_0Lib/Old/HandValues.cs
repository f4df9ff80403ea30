using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// Made hands and draws in the 2.0 hand strength cells, combined as flags. The bits are
	/// those of the current HandValues up to bit 28, where TwoPairOrTrips stands for the later
	/// TwoPairs, Trips and Set; the converter matches the other members by name.
	/// </summary>
	[Flags]
	[ProtoContract]
	public enum HandValues : ulong
	{
		Air                      = 1 << 0,
		Ahigh                    = 1 << 1,
		Khigh                    = 1 << 2,
		Qhigh                    = 1 << 3,
		J2High                   = 1 << 4,
		AirWithTwoOvercards      = 1 << 5,
		AirWithOneOvercard       = 1 << 6,
		AirWithNoOvercards       = 1 << 7,
		TopPair                  = 1 << 8,
		MiddlePair               = 1 << 9,
		LowPair                  = 1 << 10,
		TopPairTopKicker         = 1 << 11,
		TopPairSecondKicker      = 1 << 12,
		TopPairThirdOrLessKicker = 1 << 13,
		MiddlePairTopKicker      = 1 << 14,
		OverPair                 = 1 << 15,
		PocketMiddlePair         = 1 << 16,
		PocketLowPair            = 1 << 17,
		TwoPairOrTrips           = 1 << 18,
		Straight                 = 1 << 19,
		Flush                    = 1 << 20,
		FullHouseOrQuads         = 1 << 21,
		ComboDrawWithPair        = 1 << 22,
		ComboDrawWithoutPair     = 1 << 23,
		FlushDraw                = 1 << 24,
		StraightDraw             = 1 << 25,
		AhighFlushDraw           = 1 << 26,
		Gutshot                  = 1 << 27,
		BackdoorFlushDraw        = 1 << 28,
	}
}
