/*
 * Counts cases and opportunities for one action. ActionType is extracted from Mask by BitHelper,
 * and any Mask above 8 is treated as the hero's next action.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class NextActionStatData
    {
        [ProtoMember(1)]
        public byte Mask;

        [ProtoMember(2)]
        public int Cases;
        [ProtoMember(3)]
        public int Opps;

        public ActionTypes ActionType => (ActionTypes) BitHelper.GetBits(Mask, 3, 0);

        public bool IsHerosNextAction => Mask > 8;

        public void Increment(bool hitCase, bool hitOpp)
        {
            Cases += hitCase ? 1 : 0;
            Opps += hitOpp ? 1 : 0;
        }
    }
}
