using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class TrialInfoRequest : IRequestClientPacket<TrialInfoAnswer>
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }
	}
}
