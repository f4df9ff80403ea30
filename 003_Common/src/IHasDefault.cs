namespace Common
{
    /// <summary>
    /// Gives a fresh instance holding the type's default settings.
    /// </summary>
    public interface IHasDefault<T>
    {
        T Default();
    }
}
