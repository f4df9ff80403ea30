/*
 * Preflop diagram sizes with fixed values 0 to 2, marked ProtoContract for protobuf serialization.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public enum PreflopDiagramSizes
    {
        NoGridNoAbbreviations = 0,

        GridNoAbbreviations = 1,
        Abbreviations = 2,
    }
}
