using System;
using ZenreVex.Poker;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// One hand strength condition of a 2.0 filter: the board textures accepted on each street and
	/// the hand values accepted on one street (HandValueStreet).
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class HandStrengthFilterCell
	{
		[ProtoMember(1)]
		public HandValues HandValueMask;

		[ProtoMember(2)]
		public Streets HandValueStreet;

		[ProtoMember(3)]
		public FlopBoard FlopBoardMask;

		[ProtoMember(4)]
		public TurnBoard TurnBoardMask;

		[ProtoMember(5)]
		public RiverBoard RiverBoardMask;

		/// <summary>
		/// The cell asks for hand values, which a hand can only meet together with the board.
		/// </summary>
		public bool RequeresBoardHit => HandValueMask != 0;
	}
}
