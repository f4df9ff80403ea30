using System;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The server's public key and the session it opened, signed with the server's private key.
	/// </summary>
	[ProtoContract]
	public class AssymetricOpenedKeyAnswer : ISignedPacket
	{
		[ProtoMember(1)]
		public string Key { get; set; }

		[ProtoMember(2)]
		public Guid SessionId { get; set; }

		[ProtoMember(3)]
		public byte[] Signature { get; set; }
	}
}
