using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member known only when the hand is over; members are logged and described by these marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FinalAttribute : Attribute
    {
    }
}
