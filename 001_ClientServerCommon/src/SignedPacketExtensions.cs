using System.IO;
using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
	public static class SignedPacketExtensions
	{
		/// <summary>
		/// Signs the packet's protobuf form (taken without a signature) with the private key of
		/// rsa and stores the signature in the packet. Returns the packet itself.
		/// </summary>
		public static T Sign<T>(this T packet, RSACryptoServiceProvider rsa) where T : ISignedPacket
		{
			packet.Signature = null;
			var data = GetSignedData(packet);
			packet.Signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			return packet;
		}

		/// <summary>
		/// True when the packet's signature was made over its content by the private key matching
		/// the public key of rsa. An unsigned packet is not verified.
		/// </summary>
		public static bool Verify(this ISignedPacket packet, RSACryptoServiceProvider rsa)
		{
			var signature = packet.Signature;
			if (signature == null)
				return false;

			byte[] data;
			packet.Signature = null;
			try
			{
				data = GetSignedData(packet);
			}
			finally
			{
				packet.Signature = signature;
			}

			return rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
		}

		private static byte[] GetSignedData(object packet)
		{
			using (var ms = new MemoryStream())
			{
				Serializer.NonGeneric.Serialize(ms, packet);
				return ms.ToArray();
			}
		}
	}
}
