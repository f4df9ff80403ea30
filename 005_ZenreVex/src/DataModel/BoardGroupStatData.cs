/*
 * Holds hit counts, profit and optional next-action statistics for one board group, serialized
 * with ProtoBuf. AddData sums the counts and profit and merges the next-action data, cloning it
 * when this object has none so the source stays unshared. Clone applies that merge to a new object
 * that carries the same BoardGroupId.
 */
using System;
using Common;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class BoardGroupStatData : ICloneable<BoardGroupStatData>
    {
        [ProtoMember(1)]
        public ushort BoardGroupId;

        public BoardGroupStatData()
        {
        }

        public BoardGroupStatData(ushort boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opportunites;

        [ProtoMember(4)]
        public NextHerosActionsStatData NextHerosActionsStatData;

        [ProtoMember(5)]
        public double ActionProfit;

        /// <summary>
        /// Divides as double, so zero Cases gives NaN or infinity.
        /// </summary>
        public double ActionProfitAverage => ActionProfit / Cases;

        public NextHerosActionsStatData GetNextHerosActionsStatData()
        {
            // Creates and keeps an empty instance on the first call.
            return NextHerosActionsStatData ??= new NextHerosActionsStatData();
        }

        public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opportunites);

        /// <summary>
        /// BoardGroupId is neither compared nor changed, so data from any group is added.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData data)
        {
            Cases += data.Cases;
            Opportunites += data.Opportunites;

            if (data.NextHerosActionsStatData != null)
            {
                if (NextHerosActionsStatData == null)
                    NextHerosActionsStatData = data.NextHerosActionsStatData.Clone();
                else
                    NextHerosActionsStatData.AddData(data.NextHerosActionsStatData);
            }

            ActionProfit += data.ActionProfit;

            return this;
        }

        public BoardGroupStatData Clone()
        {
            return new BoardGroupStatData
            {
                BoardGroupId = BoardGroupId
            }.AddData(this);
        }
    }
}
