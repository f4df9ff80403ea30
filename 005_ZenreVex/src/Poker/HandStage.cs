/*
 * Hand stage, preflop (0) or postflop (1), marked for protobuf.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public enum HandStage
    {
        Preflop,
        Postflop
    }
}
