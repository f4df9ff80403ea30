using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class LicenseInfoRequest : IRequestClientPacket<LicenseInfoAnswer>
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }
	}
}
