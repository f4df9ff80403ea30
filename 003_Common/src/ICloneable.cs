namespace Common
{
    /// <summary>
    /// Gives an independent copy of itself.
    /// </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
