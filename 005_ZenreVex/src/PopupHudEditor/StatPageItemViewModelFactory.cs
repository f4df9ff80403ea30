/*
 * Builds the editor view model for a stat page item based on the type of its content. Stats tables
 * and preflop diagram options get dedicated item view models wrapping their own content view
 * models, and any other content gets the general item view model with content from EditorFactory.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public static class StatPageItemViewModelFactory
    {
        public static StatPageItemViewModel GetViewModel(this StatPageItem statPageItem, UndoRedoManager undoRedoManager, object parent)
        {
            switch (statPageItem.Content)
            {
                case StatsTable _:
                    StatsTable model = statPageItem.Content.Cast<StatsTable>();
                    // The inner table and diagram view models get a null parent, unlike the
                    // default branch.
                    return new StatsTablePageItemViewModel(statPageItem, new StatsTableViewModel(model, undoRedoManager, null), undoRedoManager, parent);
                case PreflopDiagramOptions _:
                    PreflopDiagramOptions options = statPageItem.Content.Cast<PreflopDiagramOptions>();
                    return new PreflopDiagramPageItemViewModel(statPageItem, new PreflopDiagramViewModel(options, undoRedoManager, null), undoRedoManager, parent);
                default:
                    return new StatPageItemViewModel(statPageItem, EditorFactory.GetViewModel(statPageItem.Content, undoRedoManager, parent), undoRedoManager, parent);
            }
        }
    }
}
