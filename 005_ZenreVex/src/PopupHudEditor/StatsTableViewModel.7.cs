using System.Windows;
using System.Windows.Ink;
using Common;
using ZenreVex.Model;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
    }
}
