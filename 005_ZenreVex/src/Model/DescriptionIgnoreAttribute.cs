using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// Leaves an Initial or Dynamic field out of the readable description of display options.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DescriptionIgnoreAttribute : Attribute
    {
    }
}
