namespace ZenreVex.Common
{
    /// <summary>
    /// Safe cast: gives null when the object is not a T, unlike ObjectExtensions.Cast which throws;
    /// and Do, which runs an action on an object within an expression.
    /// </summary>
    public static class ObjectExtentions
    {
        public static T Cast<T>(object obj) where T : class
        {
            return obj as T;
        }

        /// <summary>
        /// Runs the action on the object and returns the object, for use inside an expression.
        /// </summary>
        public static T Do<T>(this T obj, System.Action<T> action)
        {
            action(obj);
            return obj;
        }
    }
}
