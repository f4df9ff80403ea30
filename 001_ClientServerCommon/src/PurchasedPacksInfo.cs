using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ClientServerCommon
{
	/// <summary>
	/// The packs bought with a serial key, each with the date its purchase ends.
	/// </summary>
	[ProtoContract]
	public class PurchasedPacksInfo
	{
		[ProtoMember(1)]
		public Dictionary<string, DateTime> Packs { get; set; } = new Dictionary<string, DateTime>();

		/// <summary>
		/// The ids of the packs whose purchase has not ended yet.
		/// </summary>
		public IEnumerable<string> GetActivePacksIds()
		{
			return Packs.Where(x => x.Value > DateTime.Now).Select(x => x.Key);
		}
	}
}
