using System;
using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class PokerMasterTrialInfo
	{
		[ProtoMember(1)]
		public bool IsActive { get; set; }

		[ProtoMember(2)]
		public DateTime DateEnds { get; set; }

		[ProtoMember(3)]
		public int DaysLeft { get; set; }

		[ProtoMember(4)]
		public bool IsManualMiningAllowed { get; set; }
	}
}
