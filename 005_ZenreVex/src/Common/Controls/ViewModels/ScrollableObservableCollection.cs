using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common;

namespace ZenreVex.Common.Controls.ViewModels
{
    /// <summary>
    /// Items shown in a scrolled list, all held in memory from the start.
    /// </summary>
    public class ScrollableObservableCollection<T> : ObservableCollection<T>
    {
        protected readonly SessionAdvanced Log;

        public ScrollableObservableCollection(List<T> values, SessionAdvanced log = null)
            : base(values ?? new List<T>())
        {
            Log = log;
        }
    }
}
