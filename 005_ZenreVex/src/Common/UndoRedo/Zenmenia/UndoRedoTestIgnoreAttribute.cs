using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Marks a member that undo/redo checks leave out when they compare the state before a change
    /// with the state after undoing it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
