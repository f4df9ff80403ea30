using System;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The subscription bought with a serial key and the stakes it covers.
	/// </summary>
	[ProtoContract]
	public class SubscriptionInfo
	{
		/// <summary>
		/// The key has no subscription on it.
		/// </summary>
		[ProtoMember(1)]
		public bool IsEmpty { get; set; }

		[ProtoMember(2)]
		public bool IsActive { get; set; }

		[ProtoMember(3)]
		public DateTime DateEnds { get; set; }

		/// <summary>
		/// The highest no-limit cash big blind in cents; int.MaxValue means no limit.
		/// </summary>
		[ProtoMember(4)]
		public int NlCashMaxBb { get; set; }

		/// <summary>
		/// The highest limit cash big blind in cents.
		/// </summary>
		[ProtoMember(5)]
		public int LimCashMaxBb { get; set; }

		/// <summary>
		/// The highest tournament buy-in in cents.
		/// </summary>
		[ProtoMember(6)]
		public int MaxBuyinInCents { get; set; }

		[ProtoMember(7)]
		public bool IsSymmetric { get; set; }
	}
}
