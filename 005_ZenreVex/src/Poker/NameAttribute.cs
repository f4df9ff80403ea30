using System;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Display name of an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NameAttribute : Attribute
    {
        public NameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
