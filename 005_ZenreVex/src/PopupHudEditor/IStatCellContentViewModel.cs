using System.Windows.Input;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cell content showing a stored entity (a filter, an expression stat, a badge): the entity can
    /// be edited, cloned, or cloned with the clone taking its place in the cell.
    /// </summary>
    public interface IStatCellContentViewModel
    {
        ICommand EditCommand { get; }

        ICommand CloneCommand { get; }

        ICommand CloneAndReplaceCommand { get; }
    }
}
