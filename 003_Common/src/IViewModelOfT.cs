namespace Common
{
    /// <summary>
    /// A view model over a model of type T.
    /// </summary>
    public interface IViewModel<T>
    {
        T Model { get; }

        void SetModel(T model);
    }
}
