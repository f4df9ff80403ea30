using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's base preflop counts as stored in the players table, with the percentages worked
    /// out from them. A percentage with no opportunities reads as 0.
    /// </summary>
    [ProtoContract]
    public class BaseStats
    {
        [ProtoMember(1)]
        public int VpipCases;

        [ProtoMember(2)]
        public int PfrCases;

        [ProtoMember(3)]
        public int VpipOpps;

        [ProtoMember(4)]
        public int LimpCases;

        [ProtoMember(5)]
        public int LimpOpps;

        [ProtoMember(6)]
        public int Hands;

        /// <summary>
        /// Voluntarily put money in pot, percent of the hands with the chance to.
        /// </summary>
        public double Vpip => VpipOpps == 0 ? 0 : 100.0 * VpipCases / VpipOpps;

        /// <summary>
        /// Preflop raise, percent of the same opportunities as Vpip.
        /// </summary>
        public double Pfr => VpipOpps == 0 ? 0 : 100.0 * PfrCases / VpipOpps;

        /// <summary>
        /// Limp, percent of the hands with the chance to limp.
        /// </summary>
        public double Limp => LimpOpps == 0 ? 0 : 100.0 * LimpCases / LimpOpps;

        /// <summary>
        /// Adds the other player's counts to these, for aliases; a null other adds nothing.
        /// </summary>
        public void Add(BaseStats other)
        {
            if (other == null)
                return;

            VpipCases += other.VpipCases;
            PfrCases += other.PfrCases;
            VpipOpps += other.VpipOpps;
            LimpCases += other.LimpCases;
            LimpOpps += other.LimpOpps;
            Hands += other.Hands;
        }
    }
}
