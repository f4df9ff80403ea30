/*
 * Defines an attribute for properties, classes and fields that carries a single settable IsIngored
 * flag, which is false unless set.
 */
using System;

namespace Common
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Field)]
    public class AutoViewAttribute : Attribute
    {
        private bool _isIngored;

        public AutoViewAttribute()
        {

        }

        public bool IsIngored
        {
            get { return _isIngored; }
            set { _isIngored = value; }
        }
    }
}
