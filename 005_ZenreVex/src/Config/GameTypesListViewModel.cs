using System.Collections.Generic;
using System.Linq;
using Common;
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
        // The id differs from every saved id and from the ids of the items of this list, so game
        // types added in one visit, before they are saved, never share an id.
        return new GameTypeOption { Id = IdHelper.GenerateUniqueShortId(ConfigGameTypes.I.GameTypes.Concat(Items.Select(x => x.Model)).Select(x => x.Id).ToList()) };
    }
}
}
