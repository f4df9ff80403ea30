/*
 * Describes a tournament format as a value type used for display and ordering. FromTournamentInfo
 * copies format fields from a parsed TournamentInfo. ToString builds a label from buy-in, rake,
 * name and flags, and CompareTo orders formats by game and structure before money, currency and
 * room.
 */
#region using

using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.Properties;

#endregion



namespace ZenreVex.DataModel
{
	public struct TournamentType : IComparable<TournamentType>, IHasCurrency
	{
		public Rooms Room;

		public bool IsMTT;

		public int TableSize;

		public double? BuyIn;

		public double? Rake;

		public bool HasBounty;

		public bool IsDoubleOrNothing;

		public bool IsOmaha;

		public bool IsLimit;

		public string UniqueTournamentName;

		private Currencies currency;

		public Currencies Currency
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.currency; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.currency = value; }
		}

		/// <summary>
		/// True only for three-seat tables on PartyPoker.
		/// </summary>
		public bool IsSpinNGo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.Room == Rooms.PartyPoker && this.TableSize == 3;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TournamentType FromTournamentInfo(TournamentInfo info)
		{
			TournamentType type;
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			type = new TournamentType();

			type.Room = info.Room;
			type.IsMTT = info.IsMtt ?? false;
			// BuyIn is stored without rake, so 11 total with 1 rake gives 10; if either source
			// value is null, the lifted subtraction yields null.
			type.BuyIn = info.BuyIn - info.Rake;
			type.Rake = info.Rake;
			type.Currency = info.Currency;
			type.IsDoubleOrNothing = info.IsDoubleOrNothing;
			type.HasBounty = info.HasBounty;
			type.IsLimit = info.IsLimit;
			type.IsOmaha = info.IsOmaha;
			type.TableSize = info.TableSize;
			type.UniqueTournamentName = info.UniqueTournamentName;

			return type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Starts as null; concatenation treats null as empty, so the += steps below build from
			// nothing.
			string result = null;

			// Cash currencies put the abbreviation before the amount and append a positive rake.
			// Points show the amount, then the abbreviation, and omit the rake.
			if (this.BuyIn == null)
				result = Properties.Poker.UnknownBuyin;
			else if (this.Currency != Currencies.Points)
			{
				result += this.Currency.ToAbbreviation() + this.BuyIn.Value.Rounded(2);
				if (this.Rake != null && this.Rake > 0)
					result += "+" + this.Currency.ToAbbreviation() + this.Rake.Value.Rounded(2);
			}
			else
			{
				result += this.BuyIn.Value.Rounded(2) + this.Currency.ToAbbreviation();
			}

			// A unique name replaces the MTT/STT tag and also suppresses the double-or-nothing and
			// knockout tags below.
			if (!string.IsNullOrWhiteSpace(this.UniqueTournamentName))
				result += " " + this.UniqueTournamentName;
			else
				result += " " + (this.IsMTT ? "MTT" : "STT");

			if (this.IsOmaha)
				result += " Omaha";

			if (this.IsLimit)
				result += " LIM";

			// The double-or-nothing tag is added only for PokerStars; other rooms append null,
			// which adds nothing.
			if (this.IsDoubleOrNothing && string.IsNullOrWhiteSpace(this.UniqueTournamentName))
				result += this.Room == Rooms.PokerStars ? " Fifty50" : null;

			if (this.HasBounty && string.IsNullOrWhiteSpace(this.UniqueTournamentName))
				result += " Knockout";

			// Two seats print as ", HU", other sizes as for example ", 6max".
			if (this.TableSize == 2)
				result += ", HU";
			else
				result += string.Format(", {0}max", this.TableSize);

			return result;
		}

		/// <summary>
		/// Compares fields in fixed priority order and returns at the first difference; for the
		/// bool keys false sorts before true, so hold'em precedes Omaha.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int CompareTo(TournamentType other)
		{
			if (this.IsOmaha != other.IsOmaha)
				return this.IsOmaha.CompareTo(other.IsOmaha);

			if (this.IsLimit != other.IsLimit)
				return this.IsLimit.CompareTo(other.IsLimit);

			if (this.IsMTT != other.IsMTT)
				return this.IsMTT.CompareTo(other.IsMTT);

			if (this.IsDoubleOrNothing != other.IsDoubleOrNothing)
				return this.IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
			
			if (this.IsSpinNGo != other.IsSpinNGo)
				return this.IsSpinNGo.CompareTo(other.IsSpinNGo);

			if (this.HasBounty != other.HasBounty)
				return this.HasBounty.CompareTo(other.HasBounty);

			if (this.TableSize != other.TableSize)
				return this.TableSize.CompareTo(other.TableSize);

			// A null buy-in or rake sorts first; if only the other side is null, comparing the
			// value against a null object returns 1.
			if (this.BuyIn != other.BuyIn)
			{
				if (this.BuyIn == null)
					return -1;
				return this.BuyIn.Value.CompareTo(other.BuyIn);
			}

			if (this.Rake != other.Rake)
			{
				if (this.Rake == null)
					return -1;
				return this.Rake.Value.CompareTo(other.Rake);
			}

			if (this.Currency != other.Currency)
				return this.Currency.CompareTo(other.Currency);

			if (this.Room != other.Room)
				return this.Room.CompareTo(other.Room);
			
			// Formats equal on every compared key fall back to hash codes; UniqueTournamentName is
			// not compared directly.
			return GetHashCode().CompareTo(other.GetHashCode());
		}
	}
}
