using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class PokerMasterLicenseRequest : IRequestClientPacket<PokerMasterLicenseAnswer>
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }
	}
}
