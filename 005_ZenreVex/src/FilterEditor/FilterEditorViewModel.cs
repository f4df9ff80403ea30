using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The filter editor: the tree of filters, the filter shown, saving, cloning and (in dialog
    /// mode) picking a filter. Undo and redo act on the selected tab of the filter shown.
    /// </summary>
    public class FilterEditorViewModel : MultiEntityEditorViewModel<Filter, FilterViewModel>
    {
        public FilterEditorViewModel(Filter entity)
            : base(entity, x => new FilterViewModel(x))
        {
        }

        public ICommand UndoCommand => new RelayCommand(() => EntitiesPool.SelectedItem.UndoExecute(), () => EntitiesPool.SelectedItem != null);

        public ICommand RedoCommand => new RelayCommand(() => EntitiesPool.SelectedItem.RedoExecute(), () => EntitiesPool.SelectedItem != null);
    }
}
