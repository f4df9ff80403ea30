using System.Reflection;

namespace ZenreVex.Common
{
    /// <summary>
    /// Looks up a string of a resource class (ZenreVex.Properties.*) by its key at run time.
    /// </summary>
    public static class PropertiesHelper<T>
    {
        /// <summary>
        /// The resource string named key, or null when the class has none.
        /// </summary>
        public static string FindValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;

            var property = typeof(T).GetProperty(key, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (property == null || property.PropertyType != typeof(string))
                return null;

            return property.GetValue(null, null) as string;
        }

        /// <summary>
        /// The resource string named key, or the key itself when the class has none.
        /// </summary>
        public static string GetValue(string key)
        {
            return FindValue(key) ?? key;
        }
    }
}
