namespace Common
{
    /// <summary>
    /// Base of every view model that sits in a tree; Parent is the view model holding this one.
    /// </summary>
    public class ViewModelBase : ObservableObject, IHasParent
    {
        public object Parent { get; set; }
    }
}
