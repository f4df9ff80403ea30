using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat computed by a formula over filter stats (Expression), shown in cells like a filter's
    /// stat.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ExpressionStat : MultiEntity, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public StatisticalExpression Expression = new StatisticalExpression();

        public ExpressionStat()
        {
        }

        public ExpressionStat(StatisticalExpression expression)
        {
            Expression = expression;
        }

        /// <summary>
        /// Builds (and stores with its filters) the stat "won percent" of a filter: won hands out
        /// of the hands in which the player faced the filter's action.
        /// </summary>
        public static ExpressionStat CreateWonPercent(Filter filter)
        {
            return new ExpressionBuilder().WonPercent(filter).BuildStat();
        }

        /// <summary>
        /// Some filter of the formula has hand strength conditions.
        /// </summary>
        public bool DependsOnBoard()
        {
            return GetFilters().Any(x => x.DependsOnBoard());
        }

        /// <summary>
        /// Some filter of the formula narrows the preflop hands.
        /// </summary>
        public bool DependsOnHoleCardsPs()
        {
            return GetFilters().Any(x => x.DependsOnHoleCardsPs());
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemsIds)
        {
            return Expression?.FiltersIds ?? Enumerable.Empty<int>();
        }

        private IEnumerable<Filter> GetFilters()
        {
            return (Expression?.FiltersIds ?? Enumerable.Empty<int>()).Select(x => x.GetEntity<Filter>()).Where(x => x != null);
        }
    }
}
