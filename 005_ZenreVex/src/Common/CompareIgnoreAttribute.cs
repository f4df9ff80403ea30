using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that object comparisons leave out, such as view state (selection, edit mode)
    /// and back references (observer, undo manager).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CompareIgnoreAttribute : Attribute
    {
    }
}
