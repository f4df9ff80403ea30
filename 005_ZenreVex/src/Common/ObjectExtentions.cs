namespace ZenreVex.Common
{
    /// <summary>
    /// Safe cast: gives null when the object is not a T, unlike ObjectExtensions.Cast which throws.
    /// </summary>
    public static class ObjectExtentions
    {
        public static T Cast<T>(object obj) where T : class
        {
            return obj as T;
        }
    }
}
