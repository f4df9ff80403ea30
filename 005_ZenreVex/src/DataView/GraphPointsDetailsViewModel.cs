using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Details of the highlighted points: the X value first, then one entry per line.
    /// </summary>
    public class GraphPointsDetailsViewModel
    {
        public GraphPointsDetailsViewModel(IEnumerable<GraphPointDetailViewModel> details)
        {
            Details = details.ToList();
        }

        public List<GraphPointDetailViewModel> Details { get; }
    }
}
