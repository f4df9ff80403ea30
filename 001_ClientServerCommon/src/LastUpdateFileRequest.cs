using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// Asks the update server for the latest update package; it answers with the package's length
	/// and then its bytes.
	/// </summary>
	[ProtoContract]
	public class LastUpdateFileRequest : IClientPacket
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }
	}
}
