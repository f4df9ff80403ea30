using System.Collections.Generic;

namespace ZenreVex.Common
{
    /// <summary>
    /// A drag source that offers several pieces of data at once; each drop target takes the piece
    /// it accepts.
    /// </summary>
    public interface IMultipleDragSource
    {
        List<object> GetDragDatas();
    }
}
