using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How the player went on after the filter's action (fold, call, raise, bet or check): cases
    /// and opportunities packed like the hero part of NextActionStatDataSet, 21 bits per counter.
    /// </summary>
    [ProtoContract]
    public class NextHerosActionsStatData : ICloneable<NextHerosActionsStatData>
    {
        /// <summary>
        /// Raise at offset 0, call at 21, fold at 42.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCases;

        [ProtoMember(2)]
        public long FoldCallRaiseOpps;

        /// <summary>
        /// Check at offset 0, bet at 21.
        /// </summary>
        [ProtoMember(3)]
        public long BetCheckCases;

        [ProtoMember(4)]
        public long BetCheckOpps;

        public StatValue HeroRaisesValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCases, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOpps, 21, 0));

        public StatValue HeroCallsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCases, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOpps, 21, 21));

        public StatValue HeroFoldsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCases, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOpps, 21, 42));

        public StatValue HeroBetsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCases, 21, 21), (int)BitHelper.GetBits(BetCheckOpps, 21, 21));

        public StatValue HeroChecksValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCases, 21, 0), (int)BitHelper.GetBits(BetCheckOpps, 21, 0));

        public bool HasOpps => FoldCallRaiseOpps != 0 || BetCheckOpps != 0;

        public void Increment(ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            switch (actionType)
            {
                case ActionTypes.Fold:
                    Increment(ref FoldCallRaiseCases, ref FoldCallRaiseOpps, 42, hitCase, hitOpp);
                    break;
                case ActionTypes.Call:
                    Increment(ref FoldCallRaiseCases, ref FoldCallRaiseOpps, 21, hitCase, hitOpp);
                    break;
                case ActionTypes.Raise:
                    Increment(ref FoldCallRaiseCases, ref FoldCallRaiseOpps, 0, hitCase, hitOpp);
                    break;
                case ActionTypes.Bet:
                    Increment(ref BetCheckCases, ref BetCheckOpps, 21, hitCase, hitOpp);
                    break;
                case ActionTypes.Check:
                    Increment(ref BetCheckCases, ref BetCheckOpps, 0, hitCase, hitOpp);
                    break;
            }
        }

        /// <summary>
        /// Adds every counter of data one offset at a time, so a sum cannot carry into the next
        /// counter.
        /// </summary>
        public NextHerosActionsStatData AddData(NextHerosActionsStatData data)
        {
            foreach (var offset in new[] { 0, 21, 42 })
            {
                FoldCallRaiseCases = BitHelper.Increment(FoldCallRaiseCases, 21, offset, (int)BitHelper.GetBits(data.FoldCallRaiseCases, 21, offset));
                FoldCallRaiseOpps = BitHelper.Increment(FoldCallRaiseOpps, 21, offset, (int)BitHelper.GetBits(data.FoldCallRaiseOpps, 21, offset));
                BetCheckCases = BitHelper.Increment(BetCheckCases, 21, offset, (int)BitHelper.GetBits(data.BetCheckCases, 21, offset));
                BetCheckOpps = BitHelper.Increment(BetCheckOpps, 21, offset, (int)BitHelper.GetBits(data.BetCheckOpps, 21, offset));
            }

            return this;
        }

        public NextHerosActionsStatData Clone() => new NextHerosActionsStatData().AddData(this);

        private static void Increment(ref long cases, ref long opps, int offset, bool hitCase, bool hitOpp)
        {
            if (hitCase)
                cases = BitHelper.Increment(cases, 21, offset, 1);
            if (hitOpp)
                opps = BitHelper.Increment(opps, 21, offset, 1);
        }
    }
}
