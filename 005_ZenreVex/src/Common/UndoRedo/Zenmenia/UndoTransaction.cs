using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Groups every step pushed while it is open into a single undo unit. Made with a manager it
    /// starts at once and ends when disposed (a null manager makes it do nothing); made with a name
    /// only, it is started and ended through UndoRedoManager.StartTransaction/EndTransaction.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private readonly UndoRedoManager manager;

        private bool isDisposed;

        /// <summary>
        /// The steps in the order they were pushed.
        /// </summary>
        internal readonly List<Action> Operations = new List<Action>();

        public string Name { get; }

        public UndoTransaction(string name = "")
        {
            Name = name;
        }

        public UndoTransaction(UndoRedoManager manager, string name = "")
            : this(name)
        {
            this.manager = manager;
            this.manager?.StartTransaction(this);
        }

        internal void Add(Action operation)
        {
            Operations.Add(operation);
        }

        /// <summary>
        /// Runs the steps from the last pushed to the first.
        /// </summary>
        internal void Execute()
        {
            for (int i = Operations.Count - 1; i >= 0; i--)
                Operations[i]();
        }

        public void Dispose()
        {
            if (isDisposed)
                return;

            isDisposed = true;
            manager?.EndTransaction(this);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
