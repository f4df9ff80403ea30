using ProtoBuf;

namespace ClientServerCommon
{
	[ProtoContract]
	public class TableTitleDataRequest : IRequestClientPacket<TableTitleData>
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }

		/// <summary>
		/// The window title of the poker table to parse.
		/// </summary>
		[ProtoMember(2)]
		public string TableTitle { get; set; }

		[ProtoMember(3)]
		public int RoomId { get; set; }
	}
}
