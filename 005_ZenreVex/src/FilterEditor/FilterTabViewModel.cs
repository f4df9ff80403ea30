using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A tab of the filter editor over the filter: becoming selected raises Selected with the tab.
    /// </summary>
    public abstract class FilterTabViewModel<TTab> : ViewModelBase<Filter>, ISelectable
        where TTab : FilterTabViewModel<TTab>
    {
        private bool _isSelected;

        public event Action<TTab> Selected;

        protected FilterTabViewModel(Filter model, bool setModel, object parent)
            : base(model, setModel, parent)
        {
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                var changed = _isSelected != value;
                _isSelected = value;
                if (changed && value)
                    Selected?.Invoke((TTab)this);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
