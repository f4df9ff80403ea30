/*
 * Stat cell showing the effective stack of the player in the hand, in big blinds. It reuses the
 * base class's rounding, clamping, "--" fallback and stack-change subscription, and replaces only
 * the value source and tooltip name.
 */
using JetBrains.Annotations;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class EffStacksizeViewLogical : StacksizeViewLogical
    {
        public EffStacksizeViewLogical([NotNull] SystemStatCellContent statCellContent, [NotNull] StatisticsViewData data,
            [NotNull] StatisticsViewContext context) : base(statCellContent, data, context)
        {
        }

        [CanBeNull]
        public override double? GetValue([NotNull] StatisticsViewData data, StatisticsViewContext context)
        {
            // Null when there is no player in the hand, which the base turns into "--".
            return data.PlayerInHand?.EffStacksizeInBBDynamic;
        }

        public override string StatName
        {
            get { return "Effective stack size in big blinds"; }
        }
    }
}
