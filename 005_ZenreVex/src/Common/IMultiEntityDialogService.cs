namespace ZenreVex.Common
{
    /// <summary>
    /// Service registered for the dialogs that pick stored entities.
    /// </summary>
    public interface IMultiEntityDialogService
    {
    }
}
