using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class TrialInfo
	{
		[ProtoMember(1)]
		public bool IsActive { get; set; }

		[ProtoMember(2)]
		public int DaysLeft { get; set; }
	}
}
