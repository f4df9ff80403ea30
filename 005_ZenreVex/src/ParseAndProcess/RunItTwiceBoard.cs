using System.Runtime.CompilerServices;

using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// One hand's board when dealt twice. Both final boards share BaseBoard and differ only in the
	/// runned cards.
	/// </summary>
	public class RunItTwiceBoard
	{
		private string myBaseBoard;

		private string myRunnedCards1;

		private string myRunnedCards2;

		private Streets myRunItTwiceStreet;

		/// <summary>
		/// Splits the two final boards into the cards both share (those out on the all-in
		/// street, two characters a card) and the cards run on each.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RunItTwiceBoard(string firstBoard, string secondBoard, Streets runItTwiceStreet)
		{
			myRunItTwiceStreet = runItTwiceStreet;
			firstBoard = firstBoard ?? string.Empty;
			secondBoard = secondBoard ?? string.Empty;
			int baseLength = System.Math.Min((int)runItTwiceStreet * 2, System.Math.Min(firstBoard.Length, secondBoard.Length));
			myBaseBoard = firstBoard.Substring(0, baseLength);
			myRunnedCards1 = firstBoard.Substring(baseLength);
			myRunnedCards2 = secondBoard.Substring(baseLength);
		}

		/// <summary>
		///     Cards that was at the table before all-in
		/// </summary>
		public string BaseBoard
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return myBaseBoard;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				myBaseBoard = value;
			}
		}

		/// <summary>
		///     Cards that was RUNNED on the table when all-in happened
		///     (this cards could run on flop, turn or river)
		/// </summary>
		public string RunnedCards1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return myRunnedCards1;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				myRunnedCards1 = value;
			}
		}

		/// <summary>
		///     Second board for RIT
		/// </summary>
		public string RunnedCards2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return myRunnedCards2;
			} 

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				myRunnedCards2 = value;
			} 
		}

		/// <summary>
		///     Street where all-in was and cards started to run
		/// </summary>
		public Streets RunItTwiceStreet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return myRunItTwiceStreet;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				myRunItTwiceStreet = value;
			}
		}

		public string FinalBoard1
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Plain string concatenation, and a null part counts as empty. For example, a
				// three-card BaseBoard plus two runned cards gives a five-card board. If
				// RunnedCards1 is null, the result is just BaseBoard.
				return BaseBoard + RunnedCards1;
			}
		}

		public string FinalBoard2
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Uses the same BaseBoard as FinalBoard1, so a change to BaseBoard changes both
				// boards.
				return BaseBoard + RunnedCards2;
			}
		}
	}
}
