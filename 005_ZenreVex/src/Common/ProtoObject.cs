/*
 * Root of a protobuf-net type hierarchy with no members of its own. The ProtoInclude attributes
 * map tags between 101 and 118 to derived types, so a value declared as ProtoObject is read back
 * as its concrete type. MultiEntity, under tag 107, adds its own second level of subtypes.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.RangeResearch;
using Newtonsoft.Json;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// Tags must stay unique within this attribute set and fixed once data has been written.
    /// Reusing or changing one alters which type previously stored data decodes to.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude(115, typeof(NotesIconCellContent))]
    [ProtoInclude(116, typeof(BadgeCellContent))]
    [ProtoInclude(117, typeof(HandsCounterCellContent))]
    [ProtoInclude(118, typeof(SystemStatCellContent))]
    [ProtoInclude(110, typeof(Popup))]
    [ProtoInclude(105, typeof(StatCellContent))]
    [ProtoInclude(101, typeof(TextCellContent))]
    [ProtoInclude(111, typeof(PostflopDiagramCellContent))]
    [ProtoInclude(106, typeof(NotesContainer))]
    [ProtoInclude(108, typeof(HandsContainer))]
    [ProtoInclude(109, typeof(PreflopDiagramOptions))]
    [ProtoInclude(107, typeof(MultiEntity))]
    [ProtoInclude(102, typeof(StatsTable))]
    [ProtoInclude(112, typeof(HandStrengthCardCell))]
    [ProtoInclude(113, typeof(HandStrengthCardOperator))]
    [ProtoInclude(114, typeof(HandStrengthCard))]
    [ProtoInclude(103, typeof(StatPageItem))]
    public class ProtoObject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ProtoObject()
		{
		}
	}
}
