/*
 * Stack-size cell content derived from SystemStatCellContent whose contract registers two variants
 * under tags 300 and 301; ShouldBeShownOnHeroInReplayer defaults to true here.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    [ProtoInclude(300, typeof(EffStacksizeCellContent))]
    [ProtoInclude(301, typeof(EffStacksizeVsHeroCellContent))]
    public class StacksizeCellContent : SystemStatCellContent, IShouldBeShownOnHeroInReplayer, IShoudBeShownIfStatisticsProhibited
    {
        public virtual bool ShouldBeShownOnHeroInReplayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }
    }
}
