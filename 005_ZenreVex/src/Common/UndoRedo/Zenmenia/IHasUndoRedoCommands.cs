using System.Windows.Input;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    public interface IHasUndoRedoCommands
    {
        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }
    }
}
