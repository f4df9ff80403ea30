using System;
using Common;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	///<summary>
	///	Options for filtering hands by street.
	///</summary>
	[Serializable]
	[ProtoContract]
	public class StreetDetails
	{
		private int mPlayersLeft;
		private int mPlayersRight;
		private double mInitialPotLeft;
		private double mInitialPotRight;

		/// <summary>
		/// filter players left
		/// </summary>
		[ProtoMember(1)]
		public int PlayersLeft
		{
			// Values of 2 or less read as 0, so 0 is the "no limit" marker; setting 2 then reading
			// gives 0.
			get { return this.mPlayersLeft <= 2 ? 0 : this.mPlayersLeft; }
			set
			{
				// Same clamp on write, so stored and returned values agree.
				if (value <= 2)
				{
					this.mPlayersLeft = 0;
				}
				else
				{
					this.mPlayersLeft = value;
				}
			}
		}

		/// <summary>
		/// filter players right
		/// </summary>
		[ProtoMember(2)]
		public int PlayersRight
		{
			get { return this.mPlayersRight; }
			set { this.mPlayersRight = value; }
		}

		/// <summary>
		/// filter initial pot left
		/// </summary>
		[ProtoMember(3)]
		public double InitialPotLeft
		{
			get { return this.mInitialPotLeft; }
			set { this.mInitialPotLeft = value; }
		}

		/// <summary>
		/// filter initial pot right
		/// </summary>
		[ProtoMember(4)]
		public double InitialPotRight
		{
			get { return this.mInitialPotRight; }
			set { this.mInitialPotRight = value; }
		}

		/// <summary>
		/// Is this instance default (meaning the object can be disposed of).
		/// </summary>
		///
		/// <value>
		/// True if this object is default, false if not.
		/// </value>
		public bool IsDefault
		{
			get
			{
				// Default means PlayersLeft 0, PlayersRight at least 10, left pot 0 and right pot
				// -1; the two checks use different tolerances.
				return this.PlayersLeft == 0 && this.PlayersRight >= 10 && this.InitialPotLeft.IsAlmostZero(0.00001) && this.InitialPotRight.IsAlmostEqual(-1, 0.000001);
			}
		}
	}
}
