/*
 * Holds the protobuf-serialized bounds a player's base stats must fall within.
 * HitsExceptHandsRange tests a BaseStats against the VPIP, PFR, VPIP-minus-PFR and limp ranges,
 * but not the hands range. IsDefault reports whether every range is left at its widest span.
 */
using ProtoBuf;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.RangeResearch
{
    [ProtoContract]
    public class BaseStatsRange : IHasIsDefault
    {
        [ProtoMember(1)] 
        public Range VpipRange;
        
        [ProtoMember(2)] 
        public Range PfrRange;
        
        [ProtoMember(3)] 
        public Range VpipPfrDifference;

        [ProtoMember(4)] 
        public Range LimpRange;

        [ProtoMember(5)] 
        public Range HandsRange;
      
        public bool HitsExceptHandsRange(BaseStats stats)
        {
            if (stats == null)
            {
                throw new System.ArgumentNullException(nameof(stats));
            }

            // The third check uses the gap between the two stats: with Vpip 25 and Pfr 20,
            // VpipPfrDifference must contain 5.
            return VpipRange.Contains(stats.Vpip)
                   && PfrRange.Contains(stats.Pfr)
                   && VpipPfrDifference.Contains(stats.Vpip - stats.Pfr)
                   && LimpRange.Contains(stats.Limp);
        }

        public bool IsDefault()
        {
            // Here Contains takes a whole Range, so each stat range must cover 0 to 100, and
            // HandsRange must span zero to infinity.
            return VpipRange.Contains(Range.ZeroTo100Instance) && 
                    PfrRange.Contains(Range.ZeroTo100Instance) &&
                    VpipPfrDifference.Contains(Range.ZeroTo100Instance) &&
                    LimpRange.Contains(Range.ZeroTo100Instance) &&
                    HandsRange.IsZeroToInf;
        }
    }
}
