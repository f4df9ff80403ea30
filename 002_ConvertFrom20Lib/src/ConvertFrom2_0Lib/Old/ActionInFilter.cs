using System;
using System.Collections.Generic;
using ZenreVex.Poker;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// One action of a filter: its type, whether hero or a villain makes it, the positions it is
	/// made from, its parameters and the stat conditions on the player.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ActionInFilter
	{
		[ProtoMember(1)]
		public ActionTypes Type;

		[ProtoMember(2)]
		public Dictionary<ActionParameters, double> Pars;

		[ProtoMember(3)]
		public bool IsHerosAction;

		[ProtoMember(4, IsRequired = true)]
		public Positions Positions;

		[ProtoMember(5)]
		public List<FilterStatRange> StatRanges;

		[ProtoMember(6)]
		public bool IsStatRangesAppliedToLeftVillains;

		/// <summary>
		/// Pars and StatRanges start empty, because an empty collection is not written and the
		/// converter reads both without null checks.
		/// </summary>
		public ActionInFilter()
		{
			Pars = new Dictionary<ActionParameters, double>();
			StatRanges = new List<FilterStatRange>();
		}
	}
}
