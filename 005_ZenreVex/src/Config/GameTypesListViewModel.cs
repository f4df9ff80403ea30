using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Config
{
/// <summary>
/// Wraps each GameTypeOption in its own view model. The undo manager is optional.
/// </summary>
public class GameTypesListViewModel : ListViewModel<GameTypeOption, GameTypeOptionViewModel>
{
    public GameTypesListViewModel(List<GameTypeOption> model, UndoRedoManager undoRedoManager = null)
        : base(model, undoRedoManager)
    {
    }

    public override GameTypeOptionViewModel CreateViewModelInstance(GameTypeOption model)
    {
        return new GameTypeOptionViewModel(model, true, this);
    }

    public override GameTypeOption CreateNewItemModel()
    {
        // New items come from ConfigGameTypes.I rather than being constructed here, so ids are
        // assigned in one place.
        return ConfigGameTypes.I.NewGameTypeOptionUniqueId();
    }
}
}
