using System.Security.Cryptography;
using Gurock.SmartInspect;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The PokerMaster trial and subscription. Both travel encrypted for the session's key pair
	/// and are read with its private key.
	/// </summary>
	[ProtoContract]
	public class PokerMasterLicenseAnswer
	{
		[ProtoMember(1)]
		public EncryptedPacket EncryptedTrialInfo { get; set; }

		[ProtoMember(2)]
		public EncryptedPacket EncryptedSubscriptionInfo { get; set; }

		public PokerMasterTrialInfo TrialInfo(RSACryptoServiceProvider decryptor)
		{
			return EncryptedTrialInfo?.DecryptData(decryptor, null) as PokerMasterTrialInfo;
		}

		public PokerMasterSubscriptionInfo PokerMasterSubscriptionInfo(RSACryptoServiceProvider decryptor)
		{
			return EncryptedSubscriptionInfo?.DecryptData(decryptor, null) as PokerMasterSubscriptionInfo;
		}

		public void Log(Session session, RSACryptoServiceProvider decryptor)
		{
			session.LogObject("PokerMaster trial", TrialInfo(decryptor));
			session.LogObject("PokerMaster subscription", PokerMasterSubscriptionInfo(decryptor));
		}
	}
}
