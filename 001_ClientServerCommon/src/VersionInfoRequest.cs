using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class VersionInfoRequest : IRequestClientPacket<VersionInfo>
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }

		/// <summary>
		/// The running client version, e.g. "3.2.1.208".
		/// </summary>
		[ProtoMember(2)]
		public string CurrentClientVersion { get; set; }
	}
}
