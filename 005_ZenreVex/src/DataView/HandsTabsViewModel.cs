using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.DataView.HandList;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hand tabs of a session: all hands, big wins and big losses. A tab builds its hand list the
    /// first time it is selected.
    /// </summary>
    public class HandsTabsViewModel : ObservableObject
    {
        private List<HandsTabViewModel> _tabs;

        public HandsTabsViewModel(List<ReportHandData> reportHandDatas, IFocusedPlayerProvider focusedPlayerProvider, IBigPotPolicy bigPotPolicy)
        {
            Tabs = new List<HandsTabViewModel>
            {
                new HandsTabViewModel("All hands", reportHandDatas.ToList(), focusedPlayerProvider),
                new HandsTabViewModel("Big wins", reportHandDatas.Where(bigPotPolicy.IsBigWin).ToList(), focusedPlayerProvider),
                new HandsTabViewModel("Big losses", reportHandDatas.Where(bigPotPolicy.IsBigLoss).ToList(), focusedPlayerProvider)
            };

            foreach (var tab in Tabs)
                tab.Selected += OnTabSelected;
        }

        public List<HandsTabViewModel> Tabs
        {
            get => _tabs;
            set
            {
                _tabs = value;
                RaisePropertyChanged(nameof(Tabs));
            }
        }

        /// <summary>
        /// A tab selected for the first time sorts its hands newest first, which builds its list.
        /// </summary>
        private void OnTabSelected(HandsTabViewModel tab)
        {
            if (tab.Hands == null)
                tab.DatePlayerSortDirection = ListSortDirection.Descending;

            tab.IsLoaded = true;
        }
    }
}
