/*
 * Stores settings for the HUD data display, serialized with protobuf-net and reached through a
 * shared instance that loads on first use.
 */
using ProtoBuf;

namespace ZenreVex.Config
{
	[System.Serializable]
	[global::Common.ViewModel(typeof (ConfigHudDataViewViewModel))]
	[global::Common.Config]
	[global::Common.AutoView]
	[ProtoContract]
	public class ConfigHudDataView : global::Common.SingleFileObject<ConfigHudDataView>
	{
		/// <summary>
		/// Saved files identify values by tag number, not by field order.
		/// </summary>
		[ProtoMember(1)]
		public bool ShowOpportunities;

		[ProtoMember(6)]
		public bool ShowAutoVsHero;

		/// <summary>
		/// IsRequired makes protobuf-net write this value even when it is zero.
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public int MinOppsToShowAutoVsHero;

		[ProtoMember(5, IsRequired = true)]
		public int MinOppsToSubstituteByAutoVsHero;

		[ProtoMember(7)]
		public bool AddLeadingZeroToSingleDigitStats;

		private static ConfigHudDataView _i = null;
		public static ConfigHudDataView I => _i ?? (_i = new ConfigHudDataView().Load());
	}
}
