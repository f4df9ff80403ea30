namespace System
{
    /// <summary>
    /// Plain cast usable in a call chain, e.g. d.Cast&lt;Window&gt;(). It lives in namespace System
    /// so that it is imported by the same "using System" that sits beside "using System.Linq":
    /// both Cast methods are then weighed together and LINQ's Cast still wins for sequences. Declared
    /// in namespace Common it would hide LINQ's Cast for all code in Common.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Throws InvalidCastException when obj is not a T.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            return (T)obj;
        }
    }
}
