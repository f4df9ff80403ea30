using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that is left out when an object is logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LogIgnoreAttribute : Attribute
    {
    }
}
