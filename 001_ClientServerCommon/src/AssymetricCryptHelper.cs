using System.Security.Cryptography;

namespace ClientServerCommon
{
	/// <summary>
	/// RSA keys as exchanged with the server, and RSA encryption of short data such as symmetric
	/// keys.
	/// </summary>
	public static class AssymetricCryptHelper
	{
		/// <summary>
		/// The public part of the key pair, as the XML text that GetPublicCryptor reads back.
		/// </summary>
		public static string ExportPublicKey(RSACryptoServiceProvider rsa)
		{
			return rsa.ToXmlString(false);
		}

		/// <summary>
		/// A provider holding only the given public key: it encrypts for, and verifies signatures
		/// of, the key's owner.
		/// </summary>
		public static RSACryptoServiceProvider GetPublicCryptor(string publicKey)
		{
			var rsa = new RSACryptoServiceProvider();
			rsa.FromXmlString(publicKey);
			return rsa;
		}

		/// <summary>
		/// Encrypts with the public key (OAEP padding), so only the private key's owner reads it.
		/// </summary>
		public static byte[] Encrypt(byte[] data, RSACryptoServiceProvider encryptor)
		{
			return encryptor.Encrypt(data, true);
		}

		public static byte[] Decrypt(byte[] data, RSACryptoServiceProvider decryptor)
		{
			return decryptor.Decrypt(data, true);
		}
	}
}
