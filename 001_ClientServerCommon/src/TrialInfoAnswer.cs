using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The trial state of a client without a serial key. The trial info travels encrypted for the
	/// session's key pair and is read with its private key.
	/// </summary>
	[ProtoContract]
	public class TrialInfoAnswer
	{
		[ProtoMember(1)]
		public EncryptedPacket EncryptedTrialInfo { get; set; }

		/// <summary>
		/// Where a subscription can be bought.
		/// </summary>
		[ProtoMember(2)]
		public string PurchaseUrl { get; set; }

		public TrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
		{
			return EncryptedTrialInfo?.DecryptData(decryptor, null) as TrialInfo;
		}
	}
}
