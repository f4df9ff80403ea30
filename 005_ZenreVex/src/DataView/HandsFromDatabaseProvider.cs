using System.Collections.Generic;
using System.Linq;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Loads hands from the database by their ids.
    /// </summary>
    public static class HandsFromDatabaseProvider
    {
        /// <summary>
        /// The hand stored under the id; null when there is none or it can't be parsed.
        /// </summary>
        public static Hand GetHand(int handId)
        {
            return QueryHelper.GetHandsQueryString(new[] { handId }).ExecuteGetHands().FirstOrDefault();
        }

        /// <summary>
        /// The hands of the ids that can be loaded. With keepOrder they come in the order of the ids
        /// (otherwise in database order), and with distinct an id given twice is loaded once.
        /// </summary>
        public static List<Hand> ToHandsFromDatabase(IEnumerable<int> handIds, bool keepOrder, bool distinct)
        {
            var ids = distinct ? handIds.Distinct().ToList() : handIds.ToList();
            if (ids.Count == 0)
                return new List<Hand>();

            var hands = QueryHelper.GetHandsQueryString(ids).ExecuteGetHands().ToList();
            return keepOrder ? hands : hands.OrderBy(x => x.IdInDatabase).ToList();
        }
    }
}
