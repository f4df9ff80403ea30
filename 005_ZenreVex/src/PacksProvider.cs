using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex
{
	/// <summary>
	/// Packs are sets of filters, expression stats, HUD and popup profiles that LockConfig marks
	/// with a pack id and writes encrypted with Key and IV. The program holds no source for the
	/// pack key: Key and IV stay unset unless something sets them, so nothing can encrypt or open
	/// a locked pack file.
	/// </summary>
	public static class PacksProvider
	{
		public static byte[] Key;

		public static byte[] IV;

		/// <summary>
		/// The ids of the packs the stored entities belong to; null until CheckUserPacksIds runs.
		/// </summary>
		public static List<string> UsedPacksIds;

		/// <summary>
		/// Collects the pack ids of the user's stored filters, expression stats, HUD and popup
		/// profiles.
		/// </summary>
		public static void CheckUserPacksIds()
		{
			UsedPacksIds = GetPacksIds<Filter>()
				.Concat(GetPacksIds<ExpressionStat>())
				.Concat(GetPacksIds<HudProfile>())
				.Concat(GetPacksIds<PopupProfile>())
				.Distinct()
				.ToList();
		}

		private static IEnumerable<string> GetPacksIds<T>() where T : MultiEntity
		{
			return Workflow.Get<Repository<T>>().ListObjects.Where(x => x.IsLocked).Select(x => x.PackId).ToList();
		}
	}
}
