using System;
using ProtoBuf;

namespace ConvertFrom2_0Lib.Old
{
	/// <summary>
	/// A 2.0 group of hands or boards for the postflop diagrams (Config\FilterGroups\*.fgroup),
	/// described by the hand strength of filter FilterId and shown under Abbreviation in Color.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class FilterGroup : MultiEntity
	{
		[ProtoMember(1)]
		public int FilterId;

		[ProtoMember(2)]
		public string Abbreviation;

		[ProtoMember(3)]
		public string Color;

		[ProtoMember(4)]
		public bool IsWeak;
	}
}
