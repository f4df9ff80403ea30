/*
 * Converts the five poker actions between display text, the CalsaLiaLive enumeration and two
 * groups: bet/check versus fold/call/raise. Each method that turns an ActionTypes into text
 * handles the same five members and throws ArgumentException for any other value. Reading text
 * back is lenient in ToActionType, which returns null on no match, and strict in ToShorActionAbbr,
 * which throws. The methods keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	public static class ActionTypesExtensions
	{
		/// <summary>
		/// [Bet] <-> [Check]
		/// [Fold] <-> [Call], [Raise]
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes action)
		{
			// Builds a new list on every call, so a caller may change it freely; the input action
			// itself never appears in the result.
			switch (action)
			{
				case ActionTypes.Bet:
					return new List<ActionTypes> { ActionTypes.Check };
				case ActionTypes.Check:
					return new List<ActionTypes> { ActionTypes.Bet };
				// Call, Fold and Raise each map to the other two of that trio, e.g. Call gives
				// [Fold, Raise].
				case ActionTypes.Call:
					return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
				case ActionTypes.Fold:
					return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
				case ActionTypes.Raise:
					return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
				// Any value outside the five named members, such as an unchecked cast from int,
				// throws.
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// [Bet] <-> [Check]
		/// [Check] <-> [Bet]
		/// [Call] <-> [Fold], [Raise]
		/// [Fold] <-> [Call], [Raise]
		/// [Raise] <-> [Fold], [Call]
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsAnalogueTo(this ActionTypes action, ActionTypes action1)
		{
			// Unlike GetAnalogActionTypes, an action counts as analogous to itself:
			// Bet.IsAnalogueTo(Bet) is true, Fold.IsAnalogueTo(Raise) is true, and
			// Bet.IsAnalogueTo(Call) is false.
			switch (action)
			{
				case ActionTypes.Bet:
				case ActionTypes.Check:
					return action1 == ActionTypes.Bet || action1 == ActionTypes.Check;
				case ActionTypes.Fold:
				case ActionTypes.Call:
				case ActionTypes.Raise:
					return action1 == ActionTypes.Fold || action1 == ActionTypes.Call || action1 == ActionTypes.Raise;
				// Only the receiver is validated; with a valid receiver, an out-of-range action1
				// matches no comparison and yields false.
				default:
					throw new ArgumentException("wrong action");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToLongAbbrWithS(this ActionTypes type)
		{
			// Builds the capitalised plural, e.g. Bet gives "Bet" + "s" = "Bets"; an invalid value
			// throws inside ToLongAbbr before the concatenation.
			return type.ToLongAbbr() + "s";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToLongAbbr(this ActionTypes type)
		{
			switch (type)
			{
				case ActionTypes.Fold:
					return "Fold";
				case ActionTypes.Check:
					return "Check";
				case ActionTypes.Bet:
					return "Bet";
				case ActionTypes.Raise:
					return "Raise";
				case ActionTypes.Call:
					return "Call";
				default:
					throw new ArgumentException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToLongAbbrLowCaseS(this ActionTypes type)
		{
			// Gives the same words as ToLongAbbrLowCase in third-person form, and ToActionType
			// reads these back.
			switch (type)
			{
				case ActionTypes.Fold:
					return "folds";
				case ActionTypes.Check:
					return "checks";
				case ActionTypes.Bet:
					return "bets";
				case ActionTypes.Raise:
					return "raises";
				case ActionTypes.Call:
					return "calls";
				default:
					throw new ArgumentException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToLongAbbrLowCase(this ActionTypes type)
		{
			switch (type)
			{
				case ActionTypes.Fold:
					return "fold";
				case ActionTypes.Check:
					return "check";
				case ActionTypes.Bet:
					return "bet";
				case ActionTypes.Raise:
					return "raise";
				case ActionTypes.Call:
					return "call";
				default:
					throw new ArgumentException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToShortAbr(this ActionTypes type)
		{
			// Check is "X" rather than its initial, which leaves "C" for Call.
			switch (type)
			{
				case ActionTypes.Fold:
					return "F";
				case ActionTypes.Check:
					return "X";
				case ActionTypes.Bet:
					return "B";
				case ActionTypes.Raise:
					return "R";
				case ActionTypes.Call:
					return "C";
				default:
					throw new ArgumentException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToShorActionAbbr(this string actionStr)
		{
			// Matching is case-sensitive and accepts only the capitalised names that ToLongAbbr
			// produces. Input such as "bet" or null reaches default and throws. Each accepted name
			// gives the same letter that ToShortAbr gives for that action.
			switch (actionStr)
			{
				case "Bet":
					return "B";
				case "Fold":
					return "F";
				case "Raise":
					return "R";
				case "Check":
					return "X";
				case "Call":
					return "C";
				default:
					throw new ArgumentException(actionStr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ActionTypes? ToActionType(this string actionStr)
		{
			// Reverses the text methods above, accepting singular or plural with a lowercase or
			// leading capital letter. Unrecognised text, including null, returns null instead of
			// throwing, so callers must check HasValue.
			switch (actionStr)
			{
				case "calls":
				case "call":
				case "Calls":
				case "Call":
					return ActionTypes.Call;

				case "raises":
				case "raise":
				case "Raises":
				case "Raise":
					return ActionTypes.Raise;

				// Check and fold forms also match with one trailing carriage return; call, raise
				// and bet forms ending in "\r" reach default and return null.
				case "check\r":
				case "checks\r":
				case "Check\r":
				case "Checks\r":
				case "checks":
				case "check":
				case "Checks":
				case "Check":
					return ActionTypes.Check;

				case "bet":
				case "bets":
				case "Bet":
				case "Bets":
					return ActionTypes.Bet;

				case "fold":
				case "folds":
				case "Fold":
				case "Folds":
				case "fold\r":
				case "folds\r":
				case "Fold\r":
				case "Folds\r":
					return ActionTypes.Fold;
				default:
					return null;
			}
		}

		/// <summary>
		/// Converts from the CalsaLiaLive enumeration. Any member without a matching case throws
		/// NotImplementedException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ActionTypes ToActionTypes(this CalsaLiaLive.ActionType type)
		{
			switch (type)
			{
				case CalsaLiaLive.ActionType.Fold:
					return ActionTypes.Fold;
				case CalsaLiaLive.ActionType.Call:
					return ActionTypes.Call;
				case CalsaLiaLive.ActionType.Bet:
					return ActionTypes.Bet;
				case CalsaLiaLive.ActionType.Check:
					return ActionTypes.Check;
				case CalsaLiaLive.ActionType.Raise:
					return ActionTypes.Raise;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Inverse of ToActionTypes; the two methods round-trip each of the five actions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CalsaLiaLive.ActionType ToActionType(this ActionTypes type)
		{
			switch (type)
			{
				case ActionTypes.Fold:
					return CalsaLiaLive.ActionType.Fold;
				case ActionTypes.Call:
					return CalsaLiaLive.ActionType.Call;
				case ActionTypes.Bet:
					return CalsaLiaLive.ActionType.Bet;
				case ActionTypes.Check:
					return CalsaLiaLive.ActionType.Check;
				case ActionTypes.Raise:
					return CalsaLiaLive.ActionType.Raise;
				default:
					throw new NotImplementedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsRaiseGroup(this ActionTypes type)
		{
			// Uses the same fold/call/raise group as IsAnalogueTo; Bet, Check and undefined values
			// return false rather than throwing.
			switch (type)
			{
				case ActionTypes.Raise:
				case ActionTypes.Fold:
				case ActionTypes.Call:
					return true;
				default:
					return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsFoldOrCheck(this ActionTypes type)
		{
			// This pair spans both analogue groups: Fold comes from the fold/call/raise group and
			// Check from the bet/check group.
			if (type == ActionTypes.Fold || type == ActionTypes.Check)
			{
				return true;
			}

			return false;
		}
	}
}
