namespace ZenreVex.Common
{
    /// <summary>
    /// A drop target for dragged data of type T. OnDragOver says whether the data can be dropped
    /// here; Receive takes it.
    /// </summary>
    public interface IDropReceiver<T>
    {
        bool OnDragOver(T obj);

        void Receive(T obj);
    }
}
