namespace ClientServerCommon
{
	/// <summary>
	/// A packet carrying an RSA signature over its own content (see SignedPacketExtensions).
	/// </summary>
	public interface ISignedPacket
	{
		byte[] Signature { get; set; }
	}
}
