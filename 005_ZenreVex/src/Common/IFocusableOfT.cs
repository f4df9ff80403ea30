using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A focusable element that reports when it gets and loses focus.
    /// </summary>
    public interface IFocusable<T> : IFocusable
    {
        event Action<T> GotFocus;

        event Action<T> LostFocus;
    }
}
