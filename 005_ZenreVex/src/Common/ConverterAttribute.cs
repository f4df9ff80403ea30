using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Names the type that turns a member's value into log text.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ConverterAttribute : Attribute
    {
        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { get; }
    }
}
