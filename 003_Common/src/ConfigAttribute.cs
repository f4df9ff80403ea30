/*
 * Declares an empty marker attribute that can be applied to classes only.
 */
using System;

namespace Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigAttribute : Attribute
    {

    }
}
