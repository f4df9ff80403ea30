using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// How often the player did something (Cases) out of the times he could (Opps).
    /// </summary>
    [ProtoContract]
    public class CasesOpps : ICloneable<CasesOpps>
    {
        [ProtoMember(1)]
        public int Cases;

        [ProtoMember(2)]
        public int Opps;

        public CasesOpps AddData(CasesOpps data)
        {
            Cases += data.Cases;
            Opps += data.Opps;
            return this;
        }

        public CasesOpps Clone() => new CasesOpps().AddData(this);
    }
}
