/*
 * Describes one player's possible action: its type and two amount ranges that both default to the
 * single point 0. ToString shows the "to" range for raises and the "on" range otherwise.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class PossibleHandAction
    {
        public PlayerInfo PlayerInfo;
        public Range AmountToRange = Range.FromPoint(0.0);
        public Range AmountOnRange = Range.FromPoint(0.0);
        public ActionTypes Type;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"{PlayerInfo} {Type} {(Type == ActionTypes.Raise ? AmountToRange : AmountOnRange)}";
        }
    }
}
