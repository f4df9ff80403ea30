using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex
{
    /// <summary>
    /// A hand strength filter prepared for checking: a boolean expression over cell keys (e.g.
    /// "c1 and !c2") and the cell each key stands for.
    /// </summary>
    public class HandStrengthProxy
    {
        public string Exression;

        public Dictionary<string, HandStrengthCardCell> Cells = new Dictionary<string, HandStrengthCardCell>();

        /// <summary>
        /// True when the expression is nothing but the key of its only cell.
        /// </summary>
        public bool IsSingleCellExpression => Cells.Count == 1 && Exression != null && Exression.Trim() == Cells.Keys.First();
    }
}
