using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	///<summary>
	/// Options for filtering hands by hand strength.
	///</summary>
	[ProtoContract]
	public class HandStrengthFilter
	{
		private string mTitle;
		private bool[] mPreflopRange;
		private bool mIsFullPreflopRange;
		private string mSystemStr;
		private Dictionary<int, HandStrengthFilterCell> mDicID_HandStrengthCell;
		private Dictionary<int, string> mDicID_Title;

		[ProtoMember(1)]
		public string Title
		{
			get { return this.mTitle; }
			set { this.mTitle = value; }
		}

		[ProtoMember(2)]
		public bool[] PreflopRange
		{
			get { return this.mPreflopRange; }
			set { this.mPreflopRange = value; }
		}

		[ProtoMember(3)]
		public bool IsFullPreflopRange
		{
			get { return this.mIsFullPreflopRange; }
			set { this.mIsFullPreflopRange = value; }
		}

		[ProtoMember(4)]
		public string SystemStr
		{
			get { return this.mSystemStr; }
			set { this.mSystemStr = value; }
		}

		[ProtoMember(5)]
		public Dictionary<int, HandStrengthFilterCell> DicId_HandStrengthCell
		{
			get { return this.mDicID_HandStrengthCell; }
			set { this.mDicID_HandStrengthCell = value; }
		}

		[ProtoMember(6)]
		public Dictionary<int, string> DicId_Title
		{
			get { return this.mDicID_Title; }
			set { this.mDicID_Title = value; }
		}

		/// <summary>
		/// Get the last street in the filter.
		/// </summary>
		///
		/// <returns>
		/// The last the street.
		/// </returns>
		public Streets LastStreet()
		{
			// An empty dictionary yields None; a null dictionary throws here, as do the properties
			// below.
			if (this.DicId_HandStrengthCell.Count == 0)
				return Streets.None;

			// river
			if (this.DicId_HandStrengthCell.Values.Any(x => x.HandValueStreet == Streets.River || x.RiverBoardMask > 0))
				return Streets.River;

			// turn
			if (this.DicId_HandStrengthCell.Values.Any(x => x.HandValueStreet == Streets.Turn || x.TurnBoardMask > 0))
				return Streets.Turn;

			// flop
			if (this.DicId_HandStrengthCell.Values.Any(x => x.HandValueStreet == Streets.Flop || x.FlopBoardMask > 0))
				return Streets.Flop;

			return Streets.None;
		}

		/// <summary>
		/// Is true if at least one one of the filters requires the hand to be a hit with the board. For example, if the
		/// player has a specific post flop category of a specific ranking. Not all post flop categories require a hit with
		/// the board. For example one pair vs two pairs.
		/// </summary>
		public bool RequiresBoardHit => this.DicId_HandStrengthCell.Any(a => a.Value.RequeresBoardHit && this.SystemStr.Contains(a.Key.ToString()));

		/// <summary>
		/// Is true if at least one one of the filters has a hand value on any street.
		/// </summary>
		public bool ContainsHandStrengthConditions => this.DicId_HandStrengthCell.Any(a => (long) a.Value.HandValueMask > 0L && this.SystemStr.Contains(a.Key.ToString()));

		/// <summary>
		/// Some preflop filters are set up by the user. The filter has conditions that can be met even if not all the hands
		/// possible are considered for the filter somehow. If this this the case, so if the filter has been set up by the user,
		/// the filter is considered "partial".
		/// </summary>
		///
		/// <returns>
		/// True if partial preflop range.
		/// </returns>
		public bool IsPartialPreflopRange
		{
			get
			{
				if (this.PreflopRange != null)
				{
					// Partial means mixed: all true or all false both return false here.
					return this.PreflopRange.Any(x => x) && this.PreflopRange.Any(x => !x);
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Query if this object is defalut.
		/// </summary>
		///
		/// <returns>
		/// True if defalut, false if not.
		/// </returns>
		public bool IsDefalut()
		{
			// A whitespace-only SystemStr counts as empty.
			return string.IsNullOrWhiteSpace(this.SystemStr) && this.IsFullPreflopRange;
		}

		///<summary>
		/// Custom deserialization
		///</summary>
		[ProtoBeforeDeserialization]
		public void OnDes()
		{
			// Clearing the array first means a stream without field 2 leaves PreflopRange null
			// rather than keeping an earlier value.
			this.PreflopRange = null;
		}

		[ProtoAfterDeserialization]
		public void AfterDes()
		{
			// Derived from the stored array rather than trusted from field 3; a missing array
			// counts as full.
			this.IsFullPreflopRange = this.PreflopRange == null || !this.PreflopRange.Contains(false);
		}
	}
}
