/*
 * View model for one tab of a hand list, built over a list of ReportHandData that it re-sorts and
 * wraps in a HandsInTabLazyCollection for display. The date, net won and EV net won sort
 * directions exclude one another: setting one to a direction clears the other two, re-sorts the
 * list and rebuilds Hands. Selecting the tab raises the Selected event, and deselecting it cancels
 * a hand load that is still running through the externally supplied CancellationTokenSource. It
 * also gives the replayer the hand ids from the full list and the view props of the built hands.
 * The date colour follows ConfigHandView through an event subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.Controls;
using ZenreVex.DataView.HandList;
using ZenreVex.DataView.HandsTabs;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandsTabViewModel : ObservableObject, IReplayerHandListProvider
    {
        private Action<HandsTabViewModel> m_Selected;

        private string m_Header;
        /// <summary>
        /// It is shared by sorting and by GetReplayerHandList, so the replayer's hand order follows
        /// the last sort.
        /// </summary>
        private readonly List<ReportHandData> m_ReportHandDatas;
        private HandsInTabLazyCollection m_Hands;
        private ListCollectionView m_HandsView;
        private bool m_IsLoaded = false;
        private bool m_IsLoading = false;
        private CancellationTokenSource m_cancellationTokenSource;
        private readonly IFocusedPlayerProvider m_IFocusedPlayerProvider;
        private string m_DateTimeForeground;
        /// <summary>
        /// Only stored and raised; unlike the other three directions, setting it does not sort.
        /// </summary>
        private ListSortDirection? m_DateSortDirection;
        private ListSortDirection? m_NetWonSortDirection;
        private ListSortDirection? m_EvNetWonSortDirection;
        private ListSortDirection? m_DatePlayerSortDirection;
        private bool m_IsSelected;
        /// <summary>
        /// Starts true and is forced back to true after every re-sort, so a new ordering is shown
        /// from the top.
        /// </summary>
        private bool m_IsScrolledToUp;

        public HandsTabViewModel(string header, List<ReportHandData> reportHandDatas, IFocusedPlayerProvider iFocusedPlayerProvider)
        {
            m_DateTimeForeground = ConfigHandView.I.InfoColor;
            m_IsScrolledToUp = true;

            m_ReportHandDatas = reportHandDatas;
            m_IFocusedPlayerProvider = iFocusedPlayerProvider;
            Header = header;
            // Assigns the field, not the property, so no sort runs here and the list keeps the
            // order it was passed in.
            m_DatePlayerSortDirection = ListSortDirection.Descending; //main sorting option
            // Keeps DateTimeForeground in step with later changes to ConfigHandView.
            EventAggregator.GetEvent<SingletonChanged<ConfigHandView>>().Subscribe(OnConfigHandChanged);
        }

        public event Action<HandsTabViewModel> Selected
        {
            add => m_Selected += value;
            remove => m_Selected -= value;
        }

        public string Header
        {
            get => m_Header;
            set => m_Header = value;
        }

        /// <summary>
        /// Supplied by whoever starts loading the hands; this class only calls Cancel on it.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource
        {
            get => m_cancellationTokenSource;
            set => m_cancellationTokenSource = value;
        }

        public HandsInTabLazyCollection Hands
        {
            get => m_Hands;
            set
            {
                m_Hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        public ListCollectionView HandsView
        {
            get => m_HandsView;
            set
            {
                m_HandsView = value;
                RaisePropertyChanged(nameof(HandsView));
            }
        }

        public bool IsLoaded
        {
            get => m_IsLoaded;
            set
            {
                m_IsLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public bool IsLoading
        {
            get => m_IsLoading;
            set
            {
                m_IsLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }

        public string DateTimeForeground
        {
            get => m_DateTimeForeground;
            set
            {
                m_DateTimeForeground = value;
                RaisePropertyChanged(nameof(DateTimeForeground));
            }
        }

        public ListSortDirection? DateSortDirection
        {
            get => m_DateSortDirection;
            set
            {
                m_DateSortDirection = value;
                RaisePropertyChanged(nameof(DateSortDirection));
            }
        }

        public ListSortDirection? NetWonSortDirection
        {
            get => m_NetWonSortDirection;
            set
            {
                m_NetWonSortDirection = value;
                RaisePropertyChanged(nameof(NetWonSortDirection));
                // Clearing the other two directions passes null to their setters, which only raise
                // PropertyChanged. This stops the setters from calling each other and keeps the
                // list from being sorted twice.
                if (value != null)
                {
                    DatePlayerSortDirection = null;
                    EvNetWonSortDirection = null;
                    if (value == ListSortDirection.Ascending)
                    {
                        SortByPlayerResult(r => r.AmountWon);
                    }
                    else
                    {
                        // Descending is done by negating the key, e.g. wins of 5 and -3 give keys
                        // -5 and 3, so the win comes first.
                        SortByPlayerResult(r => -r.AmountWon);
                    }
                }
            }
        }

        public ListSortDirection? EvNetWonSortDirection
        {
            get => m_EvNetWonSortDirection;
            set
            {
                m_EvNetWonSortDirection = value;
                RaisePropertyChanged(nameof(EvNetWonSortDirection));
                if (value != null)
                {
                    DatePlayerSortDirection = null;
                    NetWonSortDirection = null;
                    if (value == ListSortDirection.Ascending)
                    {
                        SortByPlayerResult(r => r.AmountWon + r.AllInEvDiff);
                    }
                    else
                    {
                        // The EV key is the amount won plus AllInEvDiff. For example, 10 won with
                        // an EV difference of -4 gives a key of 6 for ascending and -6 for
                        // descending.
                        SortByPlayerResult(r => -r.AmountWon - r.AllInEvDiff);
                    }
                }
            }
        }

        public ListSortDirection? DatePlayerSortDirection
        {
            get => m_DatePlayerSortDirection;
            set
            {
                m_DatePlayerSortDirection = value;
                RaisePropertyChanged(nameof(DatePlayerSortDirection));
                if (value != null)
                {
                    EvNetWonSortDirection = null;
                    NetWonSortDirection = null;
                    if (value == ListSortDirection.Descending)
                    {
                        // Negated ticks put the newest hand first.
                        SortByPlayerResult(r => -r.Date.Ticks);
                    }
                    else
                    {
                        SortByPlayerResult(r => r.Date.Ticks);
                    }
                }
            }
        }

        public bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                // Only a real change reacts, so setting the same value twice neither raises
                // Selected again nor cancels again.
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    RaisePropertyChanged(nameof(IsSelected));
                    if (value)
                    {
                        OnSelected();
                    }
                    else
                    {
                        // Leaving the tab stops a hand load that is still running.
                        StopHandIdsFetching();
                    }
                }
            }
        }

        public bool IsScrolledToUp
        {
            get => m_IsScrolledToUp;
            set
            {
                m_IsScrolledToUp = value;
                RaisePropertyChanged(nameof(IsScrolledToUp));
            }
        }

        #region Sort

        private void SortByPlayerResult(Func<ReportHandData, IComparable> getComparableFunc)
        {
            // The result of SortBy is not kept; the new order is read back from m_ReportHandDatas
            // when Hands is rebuilt.
            m_ReportHandDatas.SortBy(getComparableFunc);
            // A fresh collection is built for every sort, and its setter raises PropertyChanged so
            // the view rebinds.
            Hands = new HandsInTabLazyCollection(m_ReportHandDatas, m_IFocusedPlayerProvider);
            if (IsScrolledToUp == false)
            {
                IsScrolledToUp = true;
            }
        }

        #endregion Sort

        private void OnSelected()
        {
            m_Selected?.Invoke(this);
        }

        private void StopHandIdsFetching()
        {
            // Cancels only while IsLoading is true; the source is left alone otherwise.
            if (IsLoading)
            {
                CancellationTokenSource?.Cancel();
            }
        }

        public List<HandIdViewProps> GetReplayerHandList(Hand hand)
        {
            // Builds the list from every report row, not only the rows already built in Hands,
            // each row with the tab's focused-player provider.
            return m_ReportHandDatas.ToList(r => new HandIdViewProps
            {
                HandId = r.HandId,
                Context = new HandViewContext
                {
                    IFocusedPlayerProvider = m_IFocusedPlayerProvider
                }
            });
        }

        public List<HandViewProps> GetReplayerInitialHands(Hand hand)
        {
            // Takes the view props of the rows in the current Hands collection, in its present
            // order.
            return Hands.ToList(x => x.HandViewProps);
        }

        #region Event Handlers

        private void OnConfigHandChanged(ConfigHandView configHandView)
        {
            DateTimeForeground = configHandView.InfoColor;
        }

        #endregion Event Handlers
    }
}
