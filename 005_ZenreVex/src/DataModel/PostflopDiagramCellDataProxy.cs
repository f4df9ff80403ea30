using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One filter group of a postflop diagram: the hands that hit it and their average profit.
    /// </summary>
    public class PostflopDiagramCellDataProxy
    {
        public FilterGroup FilterGroup;

        /// <summary>
        /// Each hand once, newest first when the diagram is sorted.
        /// </summary>
        public List<int> ListHitedHandsIds = new List<int>();

        public double ActionProfitAverage;

        public int HitedHandsCount => ListHitedHandsIds.Count;
    }
}
