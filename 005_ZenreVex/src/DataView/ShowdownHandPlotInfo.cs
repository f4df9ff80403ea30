using System.Collections.Generic;

namespace ZenreVex.DataView
{
    public class ShowdownHandPlotInfo
    {
        public bool HasShowdown;
        public List<PlayerResultHandPlotInfo> PlayerResults;
    }
}
