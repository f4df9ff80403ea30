/*
 * Converts suits to and from one-letter lowercase abbreviations and exposes each suit's numeric
 * enum value as a rank. The string and char parsers share one mapping, so each round-trips with
 * ToAbbreviation.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	public static class SuitsExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToAbbreviation(this Suits suit)
		{
			switch (suit)
			{
				case Suits.Spades:
					return "s";
				case Suits.Hearts:
					return "h";
				case Suits.Diamonds:
					return "d";
				case Suits.Clubs:
					return "c";
				default:
					throw new NotImplementedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Suits ToSuits(this string abbreviation)
		{
			// Matching is exact and case-sensitive: "H", " h" and null all throw
			// ArgumentException, and the message quotes the input.
			switch (abbreviation)
			{
				case "h":
					return Suits.Hearts;
				case "s":
					return Suits.Spades;
				case "c":
					return Suits.Clubs;
				case "d":
					return Suits.Diamonds;
				default:
					throw new ArgumentException(string.Format("Can't convert \"{0}\" to Suits", abbreviation));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Suits ToSuits(this char abbreviation)
		{
			switch (abbreviation)
			{
				case 'h':
					return Suits.Hearts;
				case 's':
					return Suits.Spades;
				case 'c':
					return Suits.Clubs;
				case 'd':
					return Suits.Diamonds;
				default:
					throw new ArgumentException(string.Format("Can't convert \"{0}\" to Suits", abbreviation));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ToRank(this Suits suit)
		{
			// Returns the underlying enum value as it is, so the rank depends on how the Suits
			// members are numbered.
			return (int)suit;
		}
	}
}
