using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;

namespace ZenreVex
{
	/// <summary>
	/// The licence state the server sent at start (see Loader): the trial or licence answer and the
	/// key that decrypts what is inside it. With no answer, nothing is licensed.
	/// </summary>
	public static class LicenseProvider
	{
		public static TrialInfoAnswer TrialInfoAnswer;

		public static LicenseInfoAnswer LicenseInfoAnswer;

		public static RSACryptoServiceProvider Decryptor;

		/// <summary>
		/// A pack is purchased when the licence lists it among its active packs. Objects that belong
		/// to no pack are the user's own.
		/// </summary>
		public static bool IsPackPurchased(string packId)
		{
			if (string.IsNullOrEmpty(packId))
				return true;

			IEnumerable<string> activePacks = LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor)?.GetActivePacksIds();
			return activePacks != null && activePacks.Contains(packId);
		}
	}
}
