using System;
using System.Collections.Generic;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The 2.0 board groups (Config\boardGroups.cg, XML): FilterGroup ids per street.
	/// </summary>
	[Serializable]
	public class ConfigBoardGroups : IOldConvert<ZenreVex.Config.ConfigBoardGroups>
	{
		public List<int> FlopGroups = new List<int>();

		public List<int> TurnGroups = new List<int>();

		public List<int> RiverGroups = new List<int>();

		/// <summary>
		/// Group ids are kept, as the converted groups keep theirs.
		/// </summary>
		public ZenreVex.Config.ConfigBoardGroups Convert()
		{
			return new ZenreVex.Config.ConfigBoardGroups
			{
				FlopGroups = FlopGroups,
				TurnGroups = TurnGroups,
				RiverGroups = RiverGroups
			};
		}
	}
}
