using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A selectable element that reports its own selection changes.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
        event Action<T> Selected;

        event Action<T> Unselected;
    }
}
