/*
 * Keeps preflop hand records for one diagram: a list of per-hand cell entries, plus hand totals
 * and raise/call case and opportunity counters, all serialized with protobuf. AddHand adds entries
 * under a lock and counts each hand id once toward the raise or call total. The query methods
 * filter, deduplicate and sort the list into a proxy, a list of hand ids or profit tallies.
 * AddData merges another instance into this one, and Clone builds a copy through it. The counters
 * change outside the lock, while the list is enumerated and modified inside it.
 */
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public int TotalHandsRaise;
        [ProtoMember(2)]
        public int TotalHandsCall;
        [ProtoMember(4)]
        public int RaiseCases;
        [ProtoMember(5)]
        public int RaiseOpps;
        [ProtoMember(6)]
        public int CallCases;
        [ProtoMember(7)]
        public int CallOpps;
        /// <summary>
        /// The member numbers fix the wire format, not the order of declaration, so this list keeps
        /// tag 3 even though it is declared after tag 7.
        /// </summary>
        [ProtoMember(3)]
        public List<PreflopCellHandData> PreflopCellDatas;

        /// <summary>
        /// Not a ProtoMember, so it is not serialized; it guards PreflopCellDatas.
        /// </summary>
        private readonly object cellsLock = new object();

        public StatValue RaiseStatValue
        {
            get
            {
                // Worked out from RaiseCases and RaiseOpps on every read; it is not stored.
                return StatValueHelper.GetStatValue(RaiseCases, RaiseOpps);
            }
        }

        public StatValue CallStatValue
        {
            get
            {
                return StatValueHelper.GetStatValue(CallCases, CallOpps);
            }
        }

        public bool IsEmpty()
        {
            // Only the hand totals count, so nonzero case or opportunity counters do not make the
            // data non-empty.
            return TotalHandsCall == 0 && TotalHandsRaise == 0;
        }

        public void AddHand(PocketCardsHoldem cards, int handId, bool insert, bool isVsHeroHand, int datePlayed, bool isRaise, int betSizingId, double actionProfit, bool facedRaiseOrBet, byte heroId, bool allowHandDuplicates = false)
        {
            // Built before the lock is taken; the cell number is cast to byte.
            var cellDataHand = new PreflopCellHandData((byte)cards.GetPreflopCellNmb(), handId, isVsHeroHand, datePlayed, isRaise, betSizingId, actionProfit, facedRaiseOrBet, heroId);
            bool handExists = false;
            lock (cellsLock)
            {
                if (PreflopCellDatas == null)
                    PreflopCellDatas = new List<PreflopCellHandData>();
                foreach (var refCellHandData in PreflopCellDatas)
                {
                    // Example: if hand 42 with sizing 3 is already stored, adding 42/3 throws and
                    // leaves the list unchanged, while adding 42/5 is stored and only sets
                    // handExists.
                    if (!allowHandDuplicates && refCellHandData.HandId == handId && refCellHandData.BetSizingId == betSizingId)
                        throw new InvalidOperationException("trying to add duplicate into preflop data:handId = " + handId);
                    if (refCellHandData.HandId == handId)
                        handExists = true;
                }
                PreflopCellDatas.AddOrInsert(cellDataHand, insert);
            }
            // The totals count distinct hand ids, not entries, so a second sizing for a known hand
            // does not change them.
            if (handExists)
                return;
            // These updates happen outside the lock.
            TotalHandsRaise += isRaise ? 1 : 0;
            TotalHandsCall += isRaise ? 0 : 1;
        }

        public void IncrementRaiseStat(bool hitCase, bool hitOpp)
        {
            // The case flag and the opportunity flag are independent, so a call can raise either
            // counter, both or neither.
            if (hitCase)
                RaiseCases++;
            if (hitOpp)
                RaiseOpps++;
        }

        public void IncrementCallStat(bool hitCase, bool hitOpp)
        {
            if (hitCase)
                CallCases++;
            if (hitOpp)
                CallOpps++;
        }

        public IEnumerable<int> GetHandsIdsAll(bool? raisedAction)
        {
            if (PreflopCellDatas == null)
                return new List<int>();

            lock (cellsLock)
            {
                if (raisedAction.HasValue)
                    return PreflopCellDatas.Where(x => x.StoresRaisedHand == raisedAction).ToList().SortBy(x => -x.DatePlayed).Select(x => x.HandId).Distinct();
                else
                    return PreflopCellDatas.ToList().SortBy(x => -x.DatePlayed).Select(x => x.HandId).Distinct();
            }
        }

        public PreflopDiagramDataProxy GetDataProxy(bool vsHero = false, int betSizingId = 0, bool toSort = true, bool[] preflopRange = null, bool exludeIfFacedRaiseOrBet = false, bool selectDistinctHands = true, byte heroId = 0)
        {
            var preflopDiagramDataProxy = new PreflopDiagramDataProxy();
            // Compares entries by HandId only, so Distinct keeps the first entry for each hand.
            var comparer = new ComparerLamda<PreflopCellHandData>(x => x.HandId, y => y.HandId.GetHashCode(), true);
            if (PreflopCellDatas == null)
                return preflopDiagramDataProxy;

            lock (cellsLock)
            {
                IEnumerable<PreflopCellHandData> enumerableCells;
                // In vsHero mode betSizingId is ignored, and a heroId of 0 means any hero.
                // Otherwise a betSizingId of 0 means all sizings.
                if (vsHero)
                    enumerableCells = heroId != 0 ? PreflopCellDatas.Where(x => x.IsVsHero && heroId == x.HeroId) : PreflopCellDatas.Where(x => x.IsVsHero);
                else
                    enumerableCells = betSizingId != 0 ? PreflopCellDatas.Where(x => x.BetSizingId == betSizingId) : PreflopCellDatas;

                if (selectDistinctHands)
                    enumerableCells = enumerableCells.Distinct(comparer);
                if (toSort)
                    enumerableCells = enumerableCells.ToList().SortBy(x => -x.DatePlayed);
                if (preflopRange != null)
                    enumerableCells = enumerableCells.Where(x => preflopRange[x.CellNmb]);

                // The faced-raise exclusion is applied last, after dedup, sort and range
                // filtering.
                foreach (var refPreflopCellHandData in enumerableCells.Where(x => !exludeIfFacedRaiseOrBet || !x.FacedRaiseOrBet))
                    preflopDiagramDataProxy.AddHand(refPreflopCellHandData.StoresRaisedHand, refPreflopCellHandData.CellNmb, refPreflopCellHandData.HandId);
            }
            return preflopDiagramDataProxy;
        }

        public Dictionary<PreflopRangeGroup, ActionProfitHandCount> GetActionProfitGroupData(List<PreflopRangeGroup> groups, bool? isRaiseFilter)
        {
            var modelGrouDatas = new Dictionary<PreflopRangeGroup, ActionProfitHandCount>();
            lock (cellsLock)
            {
                if (PreflopCellDatas != null)
                {
                    // A null filter takes both raises and calls. Entries are not deduplicated, so
                    // a hand stored under several sizings counts once per entry.
                    foreach (var cellData in PreflopCellDatas.Where(x => !isRaiseFilter.HasValue || x.StoresRaisedHand == isRaiseFilter.Value))
                    {
                        foreach (var group in groups)
                        {
                            // An entry counts toward every group whose range contains its cell.
                            // Groups with no match are missing from the result instead of having a
                            // zero count.
                            if (group.PreflopRange[cellData.CellNmb])
                            {
                                ActionProfitHandCount profitCount;
                                if (modelGrouDatas.TryGetValue(group, out profitCount))
                                    profitCount.Increment(cellData.ActionProfit);
                                else
                                    modelGrouDatas.Add(group, new ActionProfitHandCount().Increment(cellData.ActionProfit));
                            }
                        }
                    }
                }
            }
            return modelGrouDatas;
        }

        public Dictionary<int, ActionProfitHandCount> GetBetSizingActionProfitData()
        {
            var modelGrouDatas = new Dictionary<int, ActionProfitHandCount>();
            lock (cellsLock)
            {
                if (PreflopCellDatas != null)
                {
                    foreach (var cellData in PreflopCellDatas)
                    {
                        // Entries with sizing id 0 are skipped, so they never show up in this
                        // breakdown.
                        if (cellData.BetSizingId != 0)
                        {
                            ActionProfitHandCount profitCount;
                            if (modelGrouDatas.TryGetValue(cellData.BetSizingId, out profitCount))
                                profitCount.Increment(cellData.ActionProfit);
                            else
                                modelGrouDatas.Add(cellData.BetSizingId, new ActionProfitHandCount().Increment(cellData.ActionProfit));
                        }
                    }
                }
            }
            return modelGrouDatas;
        }

        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight data)
        {
            // The counters are summed outside the lock, and the lock of the source instance is
            // never taken.
            TotalHandsCall += data.TotalHandsCall;
            TotalHandsRaise += data.TotalHandsRaise;
            RaiseCases += data.RaiseCases;
            RaiseOpps += data.RaiseOpps;
            CallCases += data.CallCases;
            CallOpps += data.CallOpps;
            lock (cellsLock)
            {
                if (data.PreflopCellDatas != null)
                {
                    if (PreflopCellDatas == null)
                        PreflopCellDatas = data.PreflopCellDatas.ToList();
                    else
                        PreflopCellDatas.AddRange(data.PreflopCellDatas);
                }
            }
            // Returns this so calls can be chained, as Clone does.
            return this;
        }

        public PreflopDiagramDataMemoryLight Clone()
        {
            // The copy gets the counters and its own list holding the same entries.
            return new PreflopDiagramDataMemoryLight().AddData(this);
        }
    }
}
