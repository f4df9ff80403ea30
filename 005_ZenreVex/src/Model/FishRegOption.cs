using System;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// How a game type tells regulars from fish by their base stats: a player is a regular when
    /// his limp, VPIP, PFR and VPIP - PFR (percents) all lie in these ranges.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class FishRegOption
    {
        private const double Tolerance = 0.00001;

        [ProtoMember(1)]
        public Range LimpRange = new Range(0, 5);

        [ProtoMember(2)]
        public Range VpipRange = new Range(10, 30);

        [ProtoMember(3)]
        public Range PfrRange = new Range(8, 30);

        [ProtoMember(4)]
        public Range VpipPfrDifference = new Range(0, 10);

        public bool IsReg(BaseStats stats)
        {
            return LimpRange.Contains(stats.Limp, Tolerance)
                && VpipRange.Contains(stats.Vpip, Tolerance)
                && PfrRange.Contains(stats.Pfr, Tolerance)
                && VpipPfrDifference.Contains(stats.Vpip - stats.Pfr, Tolerance);
        }
    }
}
