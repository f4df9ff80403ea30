using System;
using System.IO;
using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// A packet sent encrypted inside a session. The inner packet is serialized with its type id
	/// (TypeIdHelper) and encrypted with AES. The AES key is either the key both sides already
	/// share or, when there is none, a new one sent along encrypted with the receiver's public
	/// RSA key.
	/// </summary>
	[ProtoContract]
	public class EncryptedPacket : ISignedPacket
	{
		[ProtoMember(1)]
		public Guid SessionId { get; set; }

		/// <summary>
		/// The AES key encrypted with the receiver's public key; null when the shared key is used.
		/// </summary>
		[ProtoMember(2)]
		public byte[] Key { get; set; }

		[ProtoMember(3)]
		public byte[] IV { get; set; }

		[ProtoMember(4)]
		public byte[] Data { get; set; }

		[ProtoMember(5)]
		public byte[] Signature { get; set; }

		public static EncryptedPacket Encrypt(object packet, Guid sessionId, RSACryptoServiceProvider encryptor, byte[] key)
		{
			byte[] data;
			using (var ms = new MemoryStream())
			{
				Serializer.NonGeneric.SerializeWithLengthPrefix(ms, packet, PrefixStyle.Base128, TypeIdHelper.GetTypeId(packet));
				data = ms.ToArray();
			}

			var result = new EncryptedPacket { SessionId = sessionId };
			using (var aes = Aes.Create())
			{
				var aesKey = key ?? aes.Key;
				result.IV = aes.IV;
				if (key == null)
					result.Key = AssymetricCryptHelper.Encrypt(aesKey, encryptor);
				result.Data = SymmetricCryptHelper.Encrypt(data, aesKey, result.IV);
			}

			return result;
		}

		/// <summary>
		/// The inner packet; the AES key is taken from Key with the private key of decryptor, or is
		/// the shared key when Key is empty.
		/// </summary>
		public object DecryptData(RSACryptoServiceProvider decryptor, byte[] key)
		{
			var aesKey = Key != null ? AssymetricCryptHelper.Decrypt(Key, decryptor) : key;
			var data = SymmetricCryptHelper.Decrypt(Data, aesKey, IV);
			using (var ms = new MemoryStream(data))
			{
				Serializer.NonGeneric.TryDeserializeWithLengthPrefix(ms, PrefixStyle.Base128, TypeIdHelper.GetTypeById, out var result);
				return result;
			}
		}
	}
}
