using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// A 2.0 filter (Config\Filters\*.filter): its streets with their actions, hand strength, hand
	/// options, postflop and board groups, bet sizing and build rules. The Is...Default flags mark
	/// the group and bet sizing lists that follow the general settings.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class Filter : MultiEntity
	{
		[ProtoMember(1)]
		public List<StreetFilterOptions> Streets;

		[ProtoMember(2)]
		public List<int> GroupsIds;

		[ProtoMember(3)]
		public HandStrengthFilter HandStregth;

		[ProtoMember(4)]
		public Dictionary<HandOptionParameters, double> HandOptions;

		[ProtoMember(5)]
		public List<int> BoardGroupsIds;

		[ProtoMember(6)]
		public BuildStatRules BuildStatRules;

		[ProtoMember(7)]
		public ConfigBetSizing BetSizing;

		[ProtoMember(8)]
		public bool IsPostflopDiagramGroupsDefault;

		[ProtoMember(9)]
		public bool IsBoardGroupsDefault;

		[ProtoMember(10)]
		public bool IsBetSizingGroupsDefault;

		/// <summary>
		/// Everything starts empty, and the hand strength with the full preflop range (169 hands):
		/// empty collections are not written, and protobuf-net reads into these instances
		/// (HandStrengthFilter clears its range before reading).
		/// </summary>
		public Filter()
		{
			Streets = new List<StreetFilterOptions>();
			GroupsIds = new List<int>();
			HandStregth = new HandStrengthFilter
			{
				PreflopRange = Enumerable.Repeat(true, 169).ToArray(),
				IsFullPreflopRange = true,
				DicId_HandStrengthCell = new Dictionary<int, HandStrengthFilterCell>(),
				DicId_Title = new Dictionary<int, string>()
			};
			HandOptions = new Dictionary<HandOptionParameters, double>();
			BoardGroupsIds = new List<int>();
			BuildStatRules = new BuildStatRules();
			BetSizing = new ConfigBetSizing();
		}
	}
}
