using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// One undo (or redo) step: an action run against the target it was pushed with. Running the
    /// action is expected to push its own inverse step, which is how redo is built.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T> action;

        public UndoRedoOperation(Action<T> action)
        {
            this.action = action;
        }

        public void Execute(T target)
        {
            action(target);
        }
    }
}
