using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The hands of a preflop diagram picked for showing, grouped by cell (0..168) and split into
    /// raised and called hands.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> RaisedHandsIds = new Dictionary<byte, List<int>>();

        public Dictionary<byte, List<int>> CalledHandsIds = new Dictionary<byte, List<int>>();

        public int TotalRaisedHands => RaisedHandsIds.Values.Sum(x => x.Count);

        public int TotalCalledHands => CalledHandsIds.Values.Sum(x => x.Count);

        public void AddHand(bool isRaisedHand, byte cellNmb, int handId)
        {
            var cells = isRaisedHand ? RaisedHandsIds : CalledHandsIds;

            List<int> handsIds;
            if (!cells.TryGetValue(cellNmb, out handsIds))
                cells.Add(cellNmb, handsIds = new List<int>());

            handsIds.Add(handId);
        }
    }
}
