/*
 * Holds the filters maintenance view model for binding, and raises a change notification on each
 * assignment so that a bound view picks up a replaced instance.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        private FiltersMaintainaceViewModel _filtersMaintainace;

        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get 
            {
                return _filtersMaintainace;
            }
            set
            {
                _filtersMaintainace = value;
                RaisePropertyChanged(nameof(FiltersMaintainance));
            }
        }
    }
}
