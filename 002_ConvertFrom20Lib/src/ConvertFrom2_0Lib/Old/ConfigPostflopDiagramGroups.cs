using System;
using System.Collections.Generic;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// The 2.0 postflop diagram groups (Config\postflopGroups.cg, XML): FilterGroup ids per street.
	/// </summary>
	[Serializable]
	public class ConfigPostflopDiagramGroups : IOldConvert<ZenreVex.Config.ConfigPostflopDiagram>
	{
		public List<int> FlopGroups = new List<int>();

		public List<int> TurnGroups = new List<int>();

		public List<int> RiverGroups = new List<int>();

		/// <summary>
		/// The groups become the Hold'em groups, ids kept. 2.0 had no Omaha groups, so the Omaha
		/// lists start empty.
		/// </summary>
		public ZenreVex.Config.ConfigPostflopDiagram Convert()
		{
			return new ZenreVex.Config.ConfigPostflopDiagram
			{
				FlopGroups = FlopGroups,
				TurnGroups = TurnGroups,
				RiverGroups = RiverGroups,
				FlopGroupsOmaha = new List<int>(),
				TurnGroupsOmaha = new List<int>(),
				RiverGroupsOmaha = new List<int>()
			};
		}
	}
}
