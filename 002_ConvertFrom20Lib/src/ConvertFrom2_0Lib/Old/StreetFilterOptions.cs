using System.Collections.Generic;
using System.Linq;
using ConvertFrom2_0Lib.Old;
using ZenreVex.Poker;
using Common;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	[ProtoContract]
	public class StreetFilterOptions
	{
		[ProtoMember(1)]
		public Streets Street;
		[ProtoMember(2)]
		public StreetDetails StreetDetails;
		[ProtoMember(3)]
		public List<NestedList<ActionInFilter>> Actions;

		/// <summary>
		/// Query if this object has an action.
		/// </summary>
		///
		/// <returns>
		/// True if action, false if not.
		/// </returns>
		public bool HasAction()
		{
			// Throws if Actions is null; an empty list or lists that are all empty give false.
			return this.Actions.FirstOrDefault(list => list.List.Count > 0) != null;
		}
	}
}
