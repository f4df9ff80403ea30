using System.Collections.Generic;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Consecutive folds shown as one entry, such as "3 folds".
    /// </summary>
    public class MultipleFoldsActionHandPlotInfo : IActionHandPlotInfo
    {
        public int FoldsCount;
        public List<SingleActionHandPlotInfo> FoldActions;
    }
}
