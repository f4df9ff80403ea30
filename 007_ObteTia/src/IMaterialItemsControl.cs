using System.Windows;

namespace ObteTia
{
    /// <summary>
    /// An items control that shows a selection marker which follows the selected item.
    /// </summary>
    public interface IMaterialItemsControl
    {
        /// <summary>
        /// Moves the selection marker to the given bounds, or to the selected item's slot when
        /// no bounds are given.
        /// </summary>
        void AnimateSelectionMarker(Rect bounds = default(Rect));
    }
}
