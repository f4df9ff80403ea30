/*
 * A stack-size cell variant, registered by its base under protobuf tag 300, whose
 * ShouldBeShownOnHeroInReplayer getter returns true.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class EffStacksizeCellContent : StacksizeCellContent
    {
        public override bool ShouldBeShownOnHeroInReplayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }
    }
}
