/*
 * Keeps next-action counters for the hero and for villains, packing three 21-bit counters into
 * each of eight long fields at bit offsets 0, 21 and 42. Increment bumps one counter from a single
 * observed action. AddData merges another set counter by counter, and Clone reuses AddData on a
 * fresh instance. The read-only properties unpack a "cases" counter and its matching "opps"
 * counter and pass them, in that order, to StatValueHelper.GetStatValue. The eight packed longs
 * are the only state and are what protobuf serializes.
 */
using System;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Protobuf stores the fields by member number, so changing a number or a bit layout makes
    /// previously stored data read into the wrong counters.
    /// </summary>
    [ProtoContract]
    public class NextActionStatDataSet : global::Common.ICloneable<NextActionStatDataSet>
    {
        /// <summary>
        /// Layout: raise count at offset 0, call at 21, fold at 42, each 21 bits wide.
        /// </summary>
        [ProtoMember(1)]
        public long FoldCallRaiseCasesHeros;

        /// <summary>
        /// Same slot layout as FoldCallRaiseCasesHeros; each slot is the second argument to
        /// GetStatValue for the matching action.
        /// </summary>
        [ProtoMember(2)]
        public long FoldCallRaiseOppsHeros;

        /// <summary>
        /// Check count at offset 0, bet at 21; Increment never writes offset 42, though AddData
        /// still merges it.
        /// </summary>
        [ProtoMember(3)]
        public long BetCheckCasesHeros;

        [ProtoMember(4)]
        public long BetCheckOppsHeros;

        /// <summary>
        /// Villain counterpart of FoldCallRaiseCasesHeros, with the same raise, call and fold
        /// offsets.
        /// </summary>
        [ProtoMember(5)]
        public long FoldCallRaiseCasesVills;

        [ProtoMember(6)]
        public long FoldCallRaiseOppsVills;

        [ProtoMember(7)]
        public long BetCheckCasesVills;

        [ProtoMember(8)]
        public long BetCheckOppsVills;

        /// <summary>
        /// Example: Increment(true, Raise, true, true) twice, then Increment(true, Raise, false,
        /// true) once, leaves slot 0 at 2 cases and 3 opps, so this yields GetStatValue(2, 3).
        /// </summary>
        public StatValue HeroRaisesValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 0));

        public StatValue HeroCallsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 21));

        public StatValue HeroFoldsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesHeros, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsHeros, 21, 42));

        /// <summary>
        /// Bets read offset 21 here, while checks read offset 0, so bet and check slots are not in
        /// fold/call/raise order.
        /// </summary>
        public StatValue HeroBetsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 21), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 21));

        public StatValue HeroChecksValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesHeros, 21, 0), (int)BitHelper.GetBits(BetCheckOppsHeros, 21, 0));

        public StatValue VillRaisesValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 0), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 0));

        public StatValue VillCallsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 21), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 21));

        public StatValue VillFoldsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 42), (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 42));

        public StatValue VillBetsValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, 21, 21), (int)BitHelper.GetBits(BetCheckOppsVills, 21, 21));

        public StatValue VillChecksValue => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, 21, 0), (int)BitHelper.GetBits(BetCheckOppsVills, 21, 0));

        /// <summary>
        /// The numerator is the villain raise count, but the denominator adds the raise and check
        /// opportunity slots. Example: raise opps 4 and check opps 6 give 10; with 3 raise cases
        /// this is GetStatValue(3, 10).
        /// </summary>
        public StatValue NextVillOnBBRaiseAgainstLimp => StatValueHelper.GetStatValue((int)BitHelper.GetBits(FoldCallRaiseCasesVills, 21, 0), NextVillOnBBAgainstLimpOpps);

        /// <summary>
        /// Shares the combined denominator with NextVillOnBBRaiseAgainstLimp, so the two values are
        /// fractions of the same opportunity total.
        /// </summary>
        public StatValue NextVillOnBBCheckAgainstLimp => StatValueHelper.GetStatValue((int)BitHelper.GetBits(BetCheckCasesVills, 21, 0), NextVillOnBBAgainstLimpOpps);

        /// <summary>
        /// Each 21-bit slot fits in an int, so each cast keeps the counter value before the two are
        /// summed.
        /// </summary>
        public int NextVillOnBBAgainstLimpOpps => (int)BitHelper.GetBits(FoldCallRaiseOppsVills, 21, 0) + (int)BitHelper.GetBits(BetCheckOppsVills, 21, 0);

        /// <summary>
        /// Looks only at the villain check slot; villain bet opportunities at offset 21 do not make
        /// this true.
        /// </summary>
        public bool HasVillBetCheckOpps => (int)BitHelper.GetBits(BetCheckOppsVills, 21, 0) > 0;

        /// <summary>
        /// Adds every slot of data into the matching slot of this instance, 24 slots in all. It
        /// uses BitHelper.Increment per slot rather than adding the longs directly. It mutates and
        /// returns this, and leaves data unchanged. A null data throws on the first field access.
        /// </summary>
        public NextActionStatDataSet AddData(NextActionStatDataSet data)
        {
            // The three slots of a field are merged one at a time, each reading the same-offset
            // slot of the other set.
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 42));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 21));
            FoldCallRaiseCasesHeros = BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesHeros, 21, 0));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 42));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 21));
            FoldCallRaiseOppsHeros = BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsHeros, 21, 0));
            // Offset 42 of the bet/check fields is merged as well, even though Increment never
            // sets it.
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 42));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 21));
            BetCheckCasesHeros = BitHelper.Increment(BetCheckCasesHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesHeros, 21, 0));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 42));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 21));
            BetCheckOppsHeros = BitHelper.Increment(BetCheckOppsHeros, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsHeros, 21, 0));
            // The villain fields are merged the same way and are kept separate from the hero
            // totals above.
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 42));
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 21));
            FoldCallRaiseCasesVills = BitHelper.Increment(FoldCallRaiseCasesVills, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseCasesVills, 21, 0));
            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 42, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 42));
            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 21, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 21));
            FoldCallRaiseOppsVills = BitHelper.Increment(FoldCallRaiseOppsVills, 21, 0, (int)BitHelper.GetBits(data.FoldCallRaiseOppsVills, 21, 0));
            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 42, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 42));
            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 21, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 21));
            BetCheckCasesVills = BitHelper.Increment(BetCheckCasesVills, 21, 0, (int)BitHelper.GetBits(data.BetCheckCasesVills, 21, 0));
            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 42, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 42));
            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 21, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 21));
            BetCheckOppsVills = BitHelper.Increment(BetCheckOppsVills, 21, 0, (int)BitHelper.GetBits(data.BetCheckOppsVills, 21, 0));

            return this;
        }

        /// <summary>
        /// isHerosStat picks the hero or villain field group and actionType picks the slot. hitCase
        /// and hitOpp each add 1 independently. With both false, or with an action type other than
        /// these five, nothing changes.
        /// </summary>
        public void Increment(bool isHerosStat, ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            if (!isHerosStat)
            {
                switch (actionType)
                {
                    case ActionTypes.Fold:
                        // When the flag is false the field is reassigned to itself, so only the
                        // requested slot of the requested field can move.
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 42, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 42, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Call:
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 21, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 21, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Raise:
                        // Raise uses offset 0, matching where the Raises properties read.
                        FoldCallRaiseCasesVills = hitCase ? BitHelper.Increment(FoldCallRaiseCasesVills, 21, 0, 1) : FoldCallRaiseCasesVills;
                        FoldCallRaiseOppsVills = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsVills, 21, 0, 1) : FoldCallRaiseOppsVills;
                        break;
                    case ActionTypes.Bet:
                        // Bet goes to offset 21 of the bet/check fields, not offset 0; the offset
                        // must match VillBetsValue.
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, 21, 21, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, 21, 21, 1) : BetCheckOppsVills;
                        break;
                    case ActionTypes.Check:
                        // Check at offset 0 is also what NextVillOnBBCheckAgainstLimp and
                        // HasVillBetCheckOpps read.
                        BetCheckCasesVills = hitCase ? BitHelper.Increment(BetCheckCasesVills, 21, 0, 1) : BetCheckCasesVills;
                        BetCheckOppsVills = hitOpp ? BitHelper.Increment(BetCheckOppsVills, 21, 0, 1) : BetCheckOppsVills;
                        break;
                }

            }
            else
            {

                switch (actionType)
                {
                    case ActionTypes.Fold:
                        // The hero branch uses the same offsets as the villain branch, so the Hero
                        // and Vill properties read symmetric slots.
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 42, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 42, 1) : FoldCallRaiseOppsHeros;
                        break;
                    case ActionTypes.Call:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 21, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 21, 1) : FoldCallRaiseOppsHeros;
                        break;
                    case ActionTypes.Raise:
                        FoldCallRaiseCasesHeros = hitCase ? BitHelper.Increment(FoldCallRaiseCasesHeros, 21, 0, 1) : FoldCallRaiseCasesHeros;
                        FoldCallRaiseOppsHeros = hitOpp ? BitHelper.Increment(FoldCallRaiseOppsHeros, 21, 0, 1) : FoldCallRaiseOppsHeros;
                        break;
                    case ActionTypes.Bet:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 21, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 21, 1) : BetCheckOppsHeros;
                        break;
                    case ActionTypes.Check:
                        BetCheckCasesHeros = hitCase ? BitHelper.Increment(BetCheckCasesHeros, 21, 0, 1) : BetCheckCasesHeros;
                        BetCheckOppsHeros = hitOpp ? BitHelper.Increment(BetCheckOppsHeros, 21, 0, 1) : BetCheckOppsHeros;
                        break;
                }
            }
        }

        /// <summary>
        /// Tests the whole longs, so a nonzero count in any slot counts, including offset 42 of
        /// BetCheckOppsHeros, which only AddData can set.
        /// </summary>
        public bool HasOppsOnHerosAction() => 
            FoldCallRaiseOppsHeros != 0 || BetCheckOppsHeros != 0;

        /// <summary>
        /// Villain counterpart of HasOppsOnHerosAction; case counters are ignored, so cases without
        /// opps give false.
        /// </summary>
        public bool HasOppsOnVillsAction() =>
            BetCheckOppsVills != 0 || FoldCallRaiseOppsVills !=0;

        /// <summary>
        /// A zeroed instance plus AddData(this) copies every slot. The clone shares no state with
        /// the source, since all fields are value-type longs.
        /// </summary>
        public NextActionStatDataSet Clone() => new NextActionStatDataSet().AddData(this);
    }
}
