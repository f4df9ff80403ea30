namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// A part of the view model tree that keeps its own undo history.
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; }
    }
}
