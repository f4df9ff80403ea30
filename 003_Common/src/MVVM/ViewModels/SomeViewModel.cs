namespace Common.MVVM.ViewModels
{
    /// <summary>
    /// Constructor piece of SomeViewModel: keeps the given model.
    /// </summary>
    public partial class SomeViewModel
    {
        public SomeViewModel(SomeModel model)
        {
            Model = model;
        }
    }
}
