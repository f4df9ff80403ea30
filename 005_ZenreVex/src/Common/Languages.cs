namespace ZenreVex.Common
{
    /// <summary>
    /// Interface languages.
    /// </summary>
    public enum Languages
    {
        English,
        Русский
    }
}
