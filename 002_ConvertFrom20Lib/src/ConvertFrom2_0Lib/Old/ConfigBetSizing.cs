using System;
using System.Collections.Generic;
using ZenreVex.Model;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The 2.0 bet sizing groups (Config\betSizing.cg, protobuf), also kept in each filter.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class ConfigBetSizing : IOldConvert<ZenreVex.Config.ConfigBetSizing>
	{
		[ProtoMember(1)]
		public List<BetSizingOption> BetSizingOptions = new List<BetSizingOption>();

		[ProtoMember(2)]
		public bool DoNotCalculateBetSizingStats;

		public ZenreVex.Config.ConfigBetSizing Convert()
		{
			return FilterConverter.ConvertConfigBetSizing(this);
		}
	}
}
