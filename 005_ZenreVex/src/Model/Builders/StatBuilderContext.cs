using System;

namespace ZenreVex.Model.Builders
{
    /// <summary>
    /// What a popup stat builder works on: the stats table being filled and the stat (filter or
    /// expression stat) that new stats are cloned from.
    /// </summary>
    public class StatBuilderContext
    {
        public StatsTable Table;

        public Filter BaseFilter;

        public ExpressionStat BaseExpressionStat;

        public StatBuilderContext(StatsTable table)
        {
            Table = table;
        }

        public Filter GetBaseFilterOrThrow()
        {
            return BaseFilter ?? throw new InvalidOperationException("Base filter is not set");
        }

        public ExpressionStat GetBaseExpressionStatOrThrow()
        {
            return BaseExpressionStat ?? throw new InvalidOperationException("Base expression stat is not set");
        }
    }
}
