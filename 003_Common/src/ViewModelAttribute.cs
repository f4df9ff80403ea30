/*
 * Declares a class-only attribute that keeps the Type passed to its constructor in a public field.
 */
using System;

namespace Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewModelAttribute : Attribute
    {
        public Type Type;

        public ViewModelAttribute(Type type)
        {
            Type = type;
        }
    }
}
