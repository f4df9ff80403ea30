namespace ZenreVex.Common
{
    /// <summary>
    /// The application's own copy/paste buffer. It holds one object at a time; copying replaces
    /// it, and reading it as another type gives the default value.
    /// </summary>
    public static class Buffer
    {
        private static object data;

        public static void SetData<T>(T value)
        {
            data = value;
        }

        public static T GetData<T>()
        {
            return data is T value ? value : default(T);
        }

        public static bool HasData<T>()
        {
            return data is T;
        }
    }
}
