/*
 * A stack-size cell variant, registered by its base under protobuf tag 301, whose
 * ShouldBeShownOnHeroInReplayer getter returns false, unlike its base.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class EffStacksizeVsHeroCellContent : StacksizeCellContent
    {
        public override bool ShouldBeShownOnHeroInReplayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }
    }
}
