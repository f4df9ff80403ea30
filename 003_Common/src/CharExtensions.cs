/*
 * Extension predicates that classify a single char, each by an exact set of characters, an ASCII
 * range test or both. They keep no state and do not depend on one another, and each is kept from
 * being inlined.
 */
using System.Runtime.CompilerServices;

namespace Common {
	public static class CharExtensions {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsPointOrComma(this char c) {
			switch (c) {
			case '.':
			case ',': return true;
			default:    return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsNonZeroDigit(this char c) {
			return c >= '1' && c <= '9';
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDigit(this char c) {
			return c >= '0' && c <= '9';
		}

		/// <summary>
		/// Unlike IsDigitPointOrComma, a '.' returns false here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDigitOrComma(this char c) {
			switch (c) {
			case ',':   return true;
			default:    return c >= '0' && c <= '9';
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsDigitPointOrComma(this char c) {
			switch (c) {
			case '.': 
			case ',': return true;
			default:    return c >= '0' && c <= '9';
			}
		}

		/// <summary>
		/// Accepts uppercase A, K, Q, J, T and the digits 2 through 9. '0', '1' and lowercase
		/// letters return false, so a ten must be written as 'T'.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCardRank(this char c) {
			switch (c) {
			case 'A':
			case 'K':
			case 'J':
			case 'Q':   return true;
			default:    return ('2' <= c && c <= '9'
							 || c == 'T');
			}
		}

		/// <summary>
		/// Only lowercase letters match, so 'C' returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCardSuit(this char c) {
			switch (c) {
			case 'c':
			case 'h':
			case 's':
			case 'd':   return true;
			default:    return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCurrencyChar(this char c) {
			switch (c) {
			case '$':
			case '£':
			case '€':
			case '¥':   return true;
			default:    return false;
			}
		}
	}
}
