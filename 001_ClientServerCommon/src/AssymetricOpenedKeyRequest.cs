using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// Opens a session: gives the server the client's public key, signed with the matching
	/// private key. The server answers with its own public key.
	/// </summary>
	[ProtoContract]
	public class AssymetricOpenedKeyRequest : IRequestClientPacket<AssymetricOpenedKeyAnswer>, ISignedPacket
	{
		[ProtoMember(1)]
		public ClientPacketHeader Header { get; set; }

		/// <summary>
		/// The client's public key (AssymetricCryptHelper.ExportPublicKey).
		/// </summary>
		[ProtoMember(2)]
		public string Key { get; set; }

		[ProtoMember(3)]
		public byte[] Signature { get; set; }
	}
}
