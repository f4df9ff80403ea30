using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataView;
using ZenreVex.DataView.HandList;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a postflop diagram picked for showing, by filter group (in the order of the
    /// groups asked for).
    /// </summary>
    public class PostflopDiagramDataProxy
    {
        public List<PostflopDiagramCellDataProxy> ListCellDataProxies = new List<PostflopDiagramCellDataProxy>();

        /// <summary>
        /// The stat the diagram belongs to.
        /// </summary>
        public StatData StatData;

        /// <summary>
        /// Hand entries picked, each with the group it hit.
        /// </summary>
        public List<PostflopCellHandData> Hands = new List<PostflopCellHandData>();

        /// <summary>
        /// Number of different hands in the diagram.
        /// </summary>
        public int TotalHands => Hands.Select(x => x.HandId).Distinct().Count();

        public PostflopDiagramCellDataProxy GetCellDataProxy(int filterGroupId)
        {
            return ListCellDataProxies.FirstOrDefault(x => x.FilterGroup?.Id == filterGroupId);
        }

        /// <summary>
        /// The hands of one group (its FilterGroup id), each once.
        /// </summary>
        public IEnumerable<PostflopCellHandData> GetHandsIdsForGroup(int filterGroupId)
        {
            int filterGroupShortId = filterGroupId.GetFilterShortId();
            return Hands.Where(x => x.FilterGroupId == filterGroupShortId).GroupBy(x => x.HandId).Select(x => x.First());
        }

        /// <summary>
        /// The hands of all groups, group after group, each hand once per group.
        /// </summary>
        public IEnumerable<PostflopCellHandData> GetAllHandsIdsGrouped()
        {
            return ListCellDataProxies.Where(x => x.FilterGroup != null).SelectMany(x => GetHandsIdsForGroup(x.FilterGroup.Id));
        }

        /// <summary>
        /// As GetHandsIdsForGroup, with the hands read from the database; hands no longer there
        /// are left out.
        /// </summary>
        public IEnumerable<HandGroupedListItem> GetHandsForGroup(int filterGroupId)
        {
            return ToHands(GetHandsIdsForGroup(filterGroupId));
        }

        public IEnumerable<HandGroupedListItem> GetAllHandsGrouped()
        {
            return ToHands(GetAllHandsIdsGrouped());
        }

        private static IEnumerable<HandGroupedListItem> ToHands(IEnumerable<PostflopCellHandData> hands)
        {
            foreach (var handData in hands)
            {
                var hand = HandsFromDatabaseProvider.GetHand(handData.HandId);
                if (hand != null)
                    yield return new HandGroupedListItem { Hand = hand, Group = handData.Group };
            }
        }
    }
}
