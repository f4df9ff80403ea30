using System.Security.Cryptography;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The licence of a client with a serial key. The subscription and pack infos travel encrypted
	/// for the session's key pair and are read with its private key.
	/// </summary>
	[ProtoContract]
	public class LicenseInfoAnswer
	{
		[ProtoMember(1)]
		public EncryptedPacket EncryptedSubscriptionInfo { get; set; }

		[ProtoMember(2)]
		public EncryptedPacket EncryptedPurchasedPacksInfo { get; set; }

		/// <summary>
		/// Where the subscription plan can be changed.
		/// </summary>
		[ProtoMember(3)]
		public string ChangeSubscriptionPlanUrl { get; set; }

		/// <summary>
		/// Where days can be added to the subscription.
		/// </summary>
		[ProtoMember(4)]
		public string ExtendSubscriptionUrl { get; set; }

		public SubscriptionInfo SubscriptionInfo(RSACryptoServiceProvider decryptor)
		{
			return EncryptedSubscriptionInfo?.DecryptData(decryptor, null) as SubscriptionInfo;
		}

		public PurchasedPacksInfo PurchasedPacksInfo(RSACryptoServiceProvider decryptor)
		{
			return EncryptedPurchasedPacksInfo?.DecryptData(decryptor, null) as PurchasedPacksInfo;
		}
	}
}
