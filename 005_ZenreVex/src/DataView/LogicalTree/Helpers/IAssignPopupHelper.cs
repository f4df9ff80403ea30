using System.Windows;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// Attaches the popup assigned to a cell to the element that shows it.
    /// </summary>
    public interface IAssignPopupHelper
    {
        void AssignPopup(FrameworkElement element);
    }
}
