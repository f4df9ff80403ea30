using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Ranges a player's tournament results must fall in to be listed in the players list. The
    /// default filter lets every player through.
    /// </summary>
    [ProtoContract]
    public class PlayersTournametnsFilter
    {
        [ProtoMember(1)]
        public Range HandsRange = new Range(0, double.PositiveInfinity);

        [ProtoMember(2)]
        public Range VpipRange = new Range(0, 100);

        [ProtoMember(3)]
        public Range PfrRange = new Range(0, 100);

        [ProtoMember(4)]
        public Range WonRange = new Range(double.NegativeInfinity, double.PositiveInfinity);

        [ProtoMember(5)]
        public Range RoiRange = new Range(double.NegativeInfinity, double.PositiveInfinity);

        [ProtoMember(6)]
        public Range TournamentsCountRange = new Range(0, double.PositiveInfinity);

        /// <summary>
        /// True when every range still covers its whole default span.
        /// </summary>
        public bool IsDefault()
        {
            var def = new PlayersTournametnsFilter();
            return HandsRange.Contains(def.HandsRange)
                   && VpipRange.Contains(def.VpipRange)
                   && PfrRange.Contains(def.PfrRange)
                   && WonRange.Contains(def.WonRange)
                   && RoiRange.Contains(def.RoiRange)
                   && TournamentsCountRange.Contains(def.TournamentsCountRange);
        }
    }
}
