using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// A condition on a player's stat: the value of filter FilterId must lie in Range, with at
	/// least MinOpportuniesCount opportunities.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class FilterStatRange
	{
		[ProtoMember(1)]
		public int FilterId;

		[ProtoMember(2)]
		public Range Range;

		[ProtoMember(3)]
		public int MinOpportuniesCount;
	}
}
