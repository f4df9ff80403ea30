using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member's value known when the hand starts; members are logged and described by these marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class InitialAttribute : Attribute
    {
    }
}
