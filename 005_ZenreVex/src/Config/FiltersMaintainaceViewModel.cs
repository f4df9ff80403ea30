using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The filters part of the maintenance page. The program uses no members of it: it only names
    /// the type of ConfigMaintainanceViewModel.FiltersMaintainance.
    /// </summary>
    public class FiltersMaintainaceViewModel : ObservableObject
    {
    }
}
