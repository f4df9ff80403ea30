using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that object logging leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class ExcludeFromLogAttribute : Attribute
    {
    }
}
