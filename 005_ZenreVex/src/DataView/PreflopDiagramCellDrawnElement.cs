/*
 * A plain record of one drawn preflop-diagram cell. It holds the cell number, the hand ids in the
 * cell, which may be null, and a nullable raise flag.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    public class PreflopDiagramCellDrawnElement
    {
        [CanBeNull]
        public List<int> HandsIds;
        public bool? IsRaiseCell;
        public int CellNmb;

        public PreflopDiagramCellDrawnElement(List<int> handsIds, bool? isRaiseCell, int cellNmb)
        {
            HandsIds = handsIds;
            IsRaiseCell = isRaiseCell;
            CellNmb = cellNmb;
        }
    }
}
