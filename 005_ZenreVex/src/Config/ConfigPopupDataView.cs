/*
 * Stores popup display settings with protobuf-net and exposes them through a shared instance that
 * loads on first use.
 */
using ProtoBuf;

namespace ZenreVex.Config
{
	[System.Serializable]
	[global::Common.Config]
	[global::Common.ViewModel(typeof (ConfigPopupDataViewViewModel))]
	[ProtoContract]
	[global::Common.AutoView]
	public class ConfigPopupDataView : global::Common.SingleFileObject<ConfigPopupDataView>
	{
		/// <summary>
		/// IsRequired makes protobuf-net write the value even at its default, false or zero.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public bool ShowAutoVsHero;

		[ProtoMember(2, IsRequired = true)]
		public int MinOppsToShowAutoVsHero;

		[ProtoMember(3, IsRequired = true)]
		public int MinOppsToSubstituteByAutoVsHero;

		[ProtoMember(4)]
		public bool AddLeadingZeroToSingleDigitStats;

		/// <summary>
		/// Stays null until the first access to I, which loads the settings and caches them here
		/// for later calls.
		/// </summary>
		private static ConfigPopupDataView _i = null;
		public static ConfigPopupDataView I => _i ?? (_i = new ConfigPopupDataView().Load());
	}
}
