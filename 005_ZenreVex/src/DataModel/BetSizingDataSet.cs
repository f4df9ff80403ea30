/*
 * Accumulates per-bet-sizing statistics in a growable array of CasesOppsNextData entries, keyed by
 * an Id no larger than 63 and serialized with ProtoBuf. Increment records one observation into the
 * entry for an Id and creates that entry on demand. AddData merges another set entry by entry, and
 * Clone runs that merge on an empty set to get a deep copy. Lookups return an empty CasesOpps or
 * null when an Id has no entry.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class BetSizingDataSet : ICloneable<BetSizingDataSet>
    {
        [ProtoBuf.ProtoMember(1)]
        public CasesOppsNextData[] Datas;

        /// <summary>
        /// Merges by Id: an entry whose Id already exists is merged in place, and any other entry
        /// is cloned and appended, so source entries are not shared. With no own array, every
        /// source entry is cloned. A duplicate Id inside the source is appended once and then
        /// merged into.
        /// </summary>
        public BetSizingDataSet AddData(BetSizingDataSet data)
        {
            if (data.Datas != null)
            {
                if (Datas != null)
                {
                    foreach (var otherCasesOppsNextData in data.Datas)
                    {
                        var caseOppsNextData = Datas.FirstOrDefault(x => x.Id == otherCasesOppsNextData.Id);

                        if (caseOppsNextData == null)
                        {
                            // Grows the array by one and leaves the new last slot null until the
                            // next line fills it.
                            ChangeDataSize(Datas.Length + 1);
                            Datas[Datas.Length - 1] = otherCasesOppsNextData.Clone();
                        }
                        else
                            caseOppsNextData.AddData(otherCasesOppsNextData);
                    }
                }
                else
                {
                    Datas = data.Datas.Select(x => x.Clone()).ToArray();
                }
            }

            return this;
        }

        /// <summary>
        /// Ids above 63 throw, and the Id is then narrowed to byte. A missing entry is appended, so
        /// the array keeps creation order.
        /// </summary>
        public CasesOppsNextData GetOrCreateCaseOppNextData(int id)
        {
            if (id > 63)
                throw new ArgumentException("bet sizing id can't be > 63");

            if (Datas == null)
            {
                Datas = new CasesOppsNextData[1];
                Datas[0] = new CasesOppsNextData{Id = (byte)id};

                return Datas[0];
            }

            var existData = Datas.FirstOrDefault(x => x.Id == id);

            if (existData != null)
                return existData;

            ChangeDataSize(Datas.Length + 1);

            var data = new CasesOppsNextData{Id = (byte)id};
            Datas[Datas.Length - 1] = data;

            return data;
        }

        public CasesOpps GetCaseOpp(int id)
        {
            var data = Datas?.FirstOrDefault(x => x.Id == id);

            if (data == null)
                return new CasesOpps();

            return data.CaseOpps;
        }

        /// <summary>
        /// Does nothing unless hitOpp is true. For example, hitOpp true with hitCase false adds 1
        /// to Opps only; with hitCase true, Cases also rises and actionProfit is added. The hero's
        /// actual next action counts as both a case and an opportunity, and each analog type counts
        /// as an opportunity only, with Raise skipped when no raise was possible.
        /// </summary>
        public void Increment(int id, bool hitCase, bool hitOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            if (!hitOpp)
                return;

            var data = GetOrCreateCaseOppNextData(id);

            data.CaseOpps.Cases += hitCase ? 1 : 0;
            data.CaseOpps.Opps++;

            if (hitCase)
            {
                data.ActionProfit += actionProfit;

                if (hitedActionType != ActionTypes.Unknown && nextHerosAction != null)
                {
                    data.GetOrCreateNextAction().Increment(nextHerosAction.Type, true, true);

                    foreach (var actionType in nextHerosAction.Type.GetAnalogActionTypes())
                    {
                        if (actionType == ActionTypes.Raise &&
                            !nextHerosAction.IsRaisePossible)
                            continue;

                        data.GetOrCreateNextAction().Increment(actionType, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Copies references into a larger array, so Datas must be non-null when this is called.
        /// </summary>
        void ChangeDataSize(int newSize)
        {
            var array = new CasesOppsNextData[newSize];

            for (int i = 0; i < Datas.Length; i++)
            {
                array[i] = Datas[i];
            }

            Datas = array;
        }

        public NextHerosActionsStatData GetNexHerosAction(int id)
        {
            var data = Datas?.FirstOrDefault(x => x.Id == id);

            if (data == null)
                return null;

            return data.NextHerosAction;
        }

        /// <summary>
        /// A missing Id yields an empty CasesOpps, so the value comes from its default counts.
        /// </summary>
        public StatValue GetStatValue(int betSizingOptionShortId)
        {
            var caseOpp = GetCaseOpp(betSizingOptionShortId);
            return StatValueHelper.GetStatValue(caseOpp.Cases, caseOpp.Opps);
        }

        public CasesOppsNextData GetCaseOppNextData(int shortBetSizingId)
        {
            return Datas?.FirstOrDefault(x => x.Id == shortBetSizingId);
        }

        public BetSizingDataSet Clone()
        {
            BetSizingDataSet set = new BetSizingDataSet();
            set.AddData(this);

            return set;
        }
    }
}
