/*
 * Declares an attribute for fields that holds one text key, DescriptionKey, kept in a private
 * backing field.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    /// <summary>
    /// Only fields can carry this attribute; putting it on a class, property or method is a compile
    /// error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionParAttribute : Attribute
    {
        private string _descriptionKey;

        public string DescriptionKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _descriptionKey; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _descriptionKey = value; }
        }
    }
}
