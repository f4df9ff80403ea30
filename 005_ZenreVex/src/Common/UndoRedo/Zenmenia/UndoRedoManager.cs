using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Undo and redo history. Each pushed step is the inverse of a change just made; undoing runs
    /// the step, and the inverse steps pushed while it runs become the redo step (and the other way
    /// round for redo). A new push outside undo/redo clears the redo history. Steps pushed while a
    /// transaction is open are kept together and undone as one unit; nested transactions join the
    /// outermost one.
    /// </summary>
    public class UndoRedoManager
    {
        private enum States
        {
            Normal,
            Undoing,
            Redoing
        }

        private readonly Stack<UndoTransaction> undoStack = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> redoStack = new Stack<UndoTransaction>();
        private readonly List<UndoTransaction> openTransactions = new List<UndoTransaction>();

        private States state = States.Normal;

        public bool HasUndoOperations => undoStack.Count > 0;

        public bool HasRedoOperations => redoStack.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = "")
        {
            Push(() => operation.Execute(target), name);
        }

        public void Push<T>(Action<T> operation, T target, string name = "")
        {
            Push(() => operation(target), name);
        }

        private void Push(Action operation, string name)
        {
            if (openTransactions.Count > 0)
            {
                openTransactions[0].Add(operation);
                return;
            }

            var single = new UndoTransaction(name);
            single.Add(operation);
            Commit(single);
        }

        public void StartTransaction(UndoTransaction transaction)
        {
            if (!openTransactions.Contains(transaction))
                openTransactions.Add(transaction);
        }

        /// <summary>
        /// Ending the outermost transaction records its steps as one unit; ending a nested one only
        /// closes it. A transaction that is not open is ignored.
        /// </summary>
        public void EndTransaction(UndoTransaction transaction)
        {
            int index = openTransactions.IndexOf(transaction);
            if (index < 0)
                return;

            if (index > 0)
            {
                openTransactions.RemoveAt(index);
                return;
            }

            // The outermost one ends: any nested ones left open end with it.
            openTransactions.Clear();

            if (transaction.Operations.Count > 0)
                Commit(transaction);
        }

        public void Undo()
        {
            if (!HasUndoOperations)
                return;

            Run(undoStack.Pop(), States.Undoing);
        }

        public void Redo()
        {
            if (!HasRedoOperations)
                return;

            Run(redoStack.Pop(), States.Redoing);
        }

        private void Run(UndoTransaction unit, States runState)
        {
            var previousState = state;
            state = runState;

            try
            {
                using (new UndoTransaction(this, unit.Name))
                {
                    unit.Execute();
                }
            }
            finally
            {
                state = previousState;
            }
        }

        private void Commit(UndoTransaction unit)
        {
            switch (state)
            {
                case States.Undoing:
                    redoStack.Push(unit);
                    break;
                case States.Redoing:
                    undoStack.Push(unit);
                    break;
                default:
                    undoStack.Push(unit);
                    redoStack.Clear();
                    break;
            }
        }
    }
}
