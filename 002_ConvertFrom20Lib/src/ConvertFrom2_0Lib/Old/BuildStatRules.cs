using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// How the statistics of a filter are built.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class BuildStatRules
	{
		/// <summary>
		/// The filter's second (postflop) diagram is not built.
		/// </summary>
		[ProtoMember(1)]
		public bool DoNotBuildSecondDiagram;
	}
}
