using System;
using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class PokerMasterSubscriptionInfo
	{
		[ProtoMember(1)]
		public bool IsActive { get; set; }

		[ProtoMember(2)]
		public DateTime DateEnds { get; set; }

		[ProtoMember(3)]
		public int DaysLeft { get; set; }

		/// <summary>
		/// The HYPER plan rather than the STANDARD one.
		/// </summary>
		[ProtoMember(4)]
		public bool IsHyper { get; set; }

		/// <summary>
		/// The highest no-limit cash big blind; int.MaxValue means no limit.
		/// </summary>
		[ProtoMember(5)]
		public int NlCashMaxBb { get; set; }

		[ProtoMember(6)]
		public bool IsManualMiningEnabled { get; set; }

		[ProtoMember(7)]
		public bool IsDynamicsEnabled { get; set; }
	}
}
