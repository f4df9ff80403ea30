/*
 * Declares a Prism aggregator event that carries a payload of type T.
 */
namespace ZenreVex.Common
{
    using Microsoft.Practices.Prism.Events;

    public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T>
    {
    }
}
