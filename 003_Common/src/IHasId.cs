namespace Common
{
    public interface IHasId<T>
    {
        T Id { get; }
    }
}
