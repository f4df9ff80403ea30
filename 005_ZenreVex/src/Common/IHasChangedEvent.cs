using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Raises Changed with itself whenever one of its values is edited.
    /// </summary>
    public interface IHasChangedEvent<T>
    {
        event Action<T> Changed;
    }
}
