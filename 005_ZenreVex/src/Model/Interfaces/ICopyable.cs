namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Takes over the content of another object of the same type.
    /// </summary>
    public interface ICopyable<T>
    {
        void CopyFrom(T other);
    }
}
