namespace ZenreVex.Common
{
    public interface ISelectableEntityViewModelObserver<T>
    {
        void OnSelectedChanged(SelectableEntityViewModel<T> item);
    }
}
