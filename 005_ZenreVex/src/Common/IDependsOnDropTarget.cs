using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Dragged data that adjusts itself to the element it is dragged over, before the target
    /// decides whether it can be dropped.
    /// </summary>
    public interface IDependsOnDropTarget
    {
        void OnDragOver(FrameworkElement dropTarget);
    }
}
