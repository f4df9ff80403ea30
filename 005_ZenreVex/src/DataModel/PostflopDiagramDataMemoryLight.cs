using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a postflop stat, each with the filter groups (and board groups) it hit, from
    /// which the postflop diagrams are drawn.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> HandsIds;

        /// <summary>
        /// Guards the hand list.
        /// </summary>
        private readonly object locker = new object();

        public bool IsEmpty()
        {
            return HandsIds == null || HandsIds.Count == 0;
        }

        /// <summary>
        /// Adds an entry for every group the hand hit (and every board group; board group 0 when
        /// it hit none). Groups are given and kept as short ids. The same hand, group, board group and bet
        /// sizing twice throws unless duplicates are allowed.
        /// </summary>
        public void AddHand(int handId, List<ushort> hitedGroups, bool insert, bool isVsHero, List<ushort> hitedBoardGroups, int datePlayed, int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowHandDuplicates = false)
        {
            var boardGroups = hitedBoardGroups != null && hitedBoardGroups.Count > 0 ? hitedBoardGroups : new List<ushort> { 0 };

            lock (locker)
            {
                if (HandsIds == null)
                    HandsIds = new List<PostflopCellHandData>();

                foreach (int groupId in hitedGroups)
                {
                    foreach (var boardGroupId in boardGroups)
                    {
                        if (!allowHandDuplicates && HandsIds.Any(x => x.HandId == handId && x.FilterGroupId == groupId && x.BoardGroupId == boardGroupId && x.BetSizingId == betSizingId))
                            throw new InvalidOperationException("trying to add duplicate into postflop data:handId = " + handId);

                        HandsIds.AddOrInsert(new PostflopCellHandData
                        {
                            HandId = handId,
                            FilterGroupId = groupId,
                            BoardGroupId = boardGroupId,
                            VsHero = isVsHero,
                            DatePlayed = datePlayed,
                            BetSizingId = betSizingId,
                            ActionProfit = actionProfit,
                            FacedRaiseOrBet = facedRaiseOrBet,
                            HeroId = heroId
                        }, insert);
                    }
                }
            }
        }

        /// <summary>
        /// The diagram of the given groups (ids of FilterGroup), with only the entries handFilter
        /// accepts. Sorted shows the newest hands first.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupIds, Func<PostflopCellHandData, bool> handFilter, bool toSort, bool excludeIfFacedRaiseOrBet)
        {
            var proxy = new PostflopDiagramDataProxy();
            var groupShortIds = groupIds.Select(x => (int)x.GetFilterShortId()).ToList();
            List<PostflopCellHandData> hands;
            lock (locker)
            {
                hands = (HandsIds ?? new List<PostflopCellHandData>())
                    .Where(x => groupShortIds.Contains(x.FilterGroupId))
                    .Where(x => handFilter == null || handFilter(x))
                    .Where(x => !excludeIfFacedRaiseOrBet || !x.FacedRaiseOrBet)
                    .ToList();
            }

            if (toSort)
                hands = hands.OrderByDescending(x => x.DatePlayed).ToList();

            proxy.Hands = hands;
            foreach (var groupId in groupIds)
            {
                int groupShortId = groupId.GetFilterShortId();
                var groupHands = hands.Where(x => x.FilterGroupId == groupShortId).GroupBy(x => x.HandId).Select(x => x.First()).ToList();
                proxy.ListCellDataProxies.Add(new PostflopDiagramCellDataProxy
                {
                    FilterGroup = groupId.GetEntity<FilterGroup>(),
                    ListHitedHandsIds = groupHands.Select(x => x.HandId).ToList(),
                    ActionProfitAverage = groupHands.Count == 0 ? 0 : groupHands.Average(x => x.ActionProfit)
                });
            }

            return proxy;
        }

        /// <summary>
        /// Takes over the entries of data (shared, not copied).
        /// </summary>
        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight data)
        {
            lock (locker)
            {
                if (data.HandsIds != null)
                {
                    if (HandsIds == null)
                        HandsIds = data.HandsIds.ToList();
                    else
                        HandsIds.AddRange(data.HandsIds);
                }
            }

            return this;
        }

        public PostflopDiagramDataMemoryLight Clone()
        {
            return new PostflopDiagramDataMemoryLight().AddData(this);
        }
    }
}
