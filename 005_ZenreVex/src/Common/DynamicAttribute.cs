using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that changes while the hand is played; members are logged and described by these marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DynamicAttribute : Attribute
    {
    }
}
