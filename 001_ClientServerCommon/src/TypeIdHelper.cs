using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientServerCommon
{
	/// <summary>
	/// The type ids of the protocol's packets. A packet is written with its type id as the
	/// protobuf field number of its length prefix (PrefixStyle.Base128), and the reader picks the
	/// type back from that number.
	/// </summary>
	public static class TypeIdHelper
	{
		private static readonly Dictionary<Type, int> TypeIds = new Dictionary<Type, int>
		{
			{ typeof(AssymetricOpenedKeyRequest), 1 },
			{ typeof(AssymetricOpenedKeyAnswer), 2 },
			{ typeof(EncryptedPacket), 3 },
			{ typeof(VersionInfoRequest), 4 },
			{ typeof(VersionInfo), 5 },
			{ typeof(TrialInfoRequest), 6 },
			{ typeof(TrialInfoAnswer), 7 },
			{ typeof(TrialInfo), 8 },
			{ typeof(LicenseInfoRequest), 9 },
			{ typeof(LicenseInfoAnswer), 10 },
			{ typeof(SubscriptionInfo), 11 },
			{ typeof(PurchasedPacksInfo), 12 },
			{ typeof(PokerMasterLicenseRequest), 13 },
			{ typeof(PokerMasterLicenseAnswer), 14 },
			{ typeof(PokerMasterTrialInfo), 15 },
			{ typeof(PokerMasterSubscriptionInfo), 16 },
			{ typeof(TableTitleDataRequest), 17 },
			{ typeof(TableTitleData), 18 },
			{ typeof(LastUpdateFileRequest), 19 },
		};

		private static readonly Dictionary<int, Type> Types = TypeIds.ToDictionary(x => x.Value, x => x.Key);

		public static int GetTypeId(object packet)
		{
			return TypeIds[packet.GetType()];
		}

		/// <summary>
		/// The type with the given id, or null for an unknown id (which the protobuf reader then
		/// skips).
		/// </summary>
		public static Type GetTypeById(int typeId)
		{
			Type type;
			return Types.TryGetValue(typeId, out type) ? type : null;
		}
	}
}
