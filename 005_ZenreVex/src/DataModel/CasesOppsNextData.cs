using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The stat of one bet sizing option (Id, up to 63): cases and opportunities, the profit of the
    /// cases and the player's next actions after it.
    /// </summary>
    [ProtoContract]
    public class CasesOppsNextData : ICloneable<CasesOppsNextData>
    {
        [ProtoMember(1)]
        public byte Id;

        [ProtoMember(2)]
        public CasesOpps CaseOpps = new CasesOpps();

        [ProtoMember(3)]
        public double ActionProfit;

        [ProtoMember(4)]
        public NextHerosActionsStatData NextHerosAction;

        public NextHerosActionsStatData GetOrCreateNextAction()
        {
            return NextHerosAction ?? (NextHerosAction = new NextHerosActionsStatData());
        }

        /// <summary>
        /// Sums the counters and profit; the ids are not compared.
        /// </summary>
        public CasesOppsNextData AddData(CasesOppsNextData data)
        {
            CaseOpps.AddData(data.CaseOpps);
            ActionProfit += data.ActionProfit;

            if (data.NextHerosAction != null)
                GetOrCreateNextAction().AddData(data.NextHerosAction);

            return this;
        }

        public CasesOppsNextData Clone() => new CasesOppsNextData { Id = Id }.AddData(this);
    }
}
