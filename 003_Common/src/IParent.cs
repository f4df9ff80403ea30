using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A node that lists its direct children; IParentTreeHelper walks them recursively.
    /// </summary>
    public interface IParent
    {
        IEnumerable<object> GetChildren();
    }
}
