using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// What a poker table's window title tells about the game. The server answers a
	/// TableTitleDataRequest with it; the client's own title parsers fill it too.
	/// </summary>
	[ProtoContract]
	public class TableTitleData
	{
		[ProtoMember(1)]
		public string TableTitle { get; set; }

		[ProtoMember(2)]
		public string TableName { get; set; }

		[ProtoMember(3)]
		public bool IsTourney { get; set; }

		[ProtoMember(4)]
		public bool IsZoom { get; set; }

		[ProtoMember(5)]
		public bool IsCap { get; set; }

		[ProtoMember(6)]
		public bool IsLimit { get; set; }

		[ProtoMember(7)]
		public bool IsPotLimit { get; set; }

		[ProtoMember(8)]
		public bool IsHoldem { get; set; }

		[ProtoMember(9)]
		public bool IsOmaha { get; set; }

		/// <summary>
		/// The big blind in cents; set for cash tables.
		/// </summary>
		[ProtoMember(10)]
		public double BBAmount { get; set; }

		/// <summary>
		/// The tournament buy-in in cents; null when unknown.
		/// </summary>
		[ProtoMember(11)]
		public double? BuyinInCents { get; set; }

		/// <summary>
		/// Set by the server when the licence does not cover this table; the rest is then empty.
		/// </summary>
		[ProtoMember(12)]
		public bool IsOutOfLicenseLimits { get; set; }

		/// <summary>
		/// The name of the title parser class (in ZenreVex.Hud) to use for this room.
		/// </summary>
		[ProtoMember(13)]
		public string TypeName { get; set; }
	}
}
