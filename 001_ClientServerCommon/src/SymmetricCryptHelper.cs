using System.IO;
using System.Security.Cryptography;

namespace ClientServerCommon
{
	/// <summary>
	/// AES in CBC mode with PKCS7 padding. The key length (16, 24 or 32 bytes) picks AES-128,
	/// -192 or -256; the IV is 16 bytes.
	/// </summary>
	public static class SymmetricCryptHelper
	{
		public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
		{
			using (var aes = Aes.Create())
			using (var encryptor = aes.CreateEncryptor(key, iv))
				return Transform(data, encryptor);
		}

		public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
		{
			using (var aes = Aes.Create())
			using (var decryptor = aes.CreateDecryptor(key, iv))
				return Transform(data, decryptor);
		}

		private static byte[] Transform(byte[] data, ICryptoTransform transform)
		{
			using (var ms = new MemoryStream())
			{
				using (var cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
				{
					cs.Write(data, 0, data.Length);
					cs.FlushFinalBlock();
				}
				return ms.ToArray();
			}
		}
	}
}
