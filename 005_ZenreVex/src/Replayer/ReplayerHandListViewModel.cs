/*
 * Backs the replayer's hand list. It wraps each hand item in a view model that carries its marked
 * state, tracks the selected hand and its index, and exposes commands to remove, mark, export,
 * filter by table, step through hands and open the hand plot. Most selection changes go through
 * the SelectedHand setter, which keeps currentPosition in step and raises SelectedHandChanged only
 * when a different item is chosen. Marks are written to the marked-hands provider and also picked
 * up from HandMarked/HandUnmarked events, while isMarking is set so this instance's own marks are
 * not applied twice. Export and the hand plot use the database ids in filteredHands when there are
 * any, otherwise the hands in the list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Database.Interfaces;
using ZenreVex.Database.Providers;
using ZenreVex.DataView;
using ZenreVex.MarkedHands;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    public class ReplayerHandListViewModel : ObservableObject, IReplayerHandListNavigationStateProvider, IReplayerHandListNavigationObserver
    {
        /// <summary>
        /// Index of selectedHand in Hands, or -1 when there is none; IsNextHandAvailable and
        /// IsPreviousHandAvailable are computed from it.
        /// </summary>
        private int currentPosition;
        private Action<ReplayerHandListItem> selectedHandChangedHandler;
        private ReplayerHandsCollection hands;
        private ReplayerHandListItemViewModel selectedHand;
        private ICommand removeSelectedHandCommand;
        private ICommand markSelectedHandCommand;
        private ICommand unmarkSelectedHandCommand;
        private ICommand exportAllHandsCommand;
        private ICommand nextHandCommand;
        private ICommand previousHandCommand;
        private ICommand showSelectedHandHistoryCommand;
        private ICommand filterHandsByCurrentTableCommand;
        private ICommand clearFilterCommand;
        /// <summary>
        /// Set while ExportAllHandsExecute awaits the export, so ExportAllHandsCommand's predicate
        /// returns false and a second export can't be started.
        /// </summary>
        private bool isHandExportInProcess;
        /// <summary>
        /// True only while this instance marks or unmarks, so OnHandMarked/OnHandUnmarked skip
        /// events raised during that time.
        /// </summary>
        private bool isMarking;
        /// <summary>
        /// True during RemoveAt so any SelectedHand assignment made while the item is being removed
        /// is ignored by the setter.
        /// </summary>
        private bool isSelectedHandsChanging;
        private readonly IMarkedHandsProvider markedHandsProvider;
        /// <summary>
        /// Never null after construction; the constructor replaces null with an empty list, so
        /// callers only test Count.
        /// </summary>
        private List<DataView.HandIdViewProps> filteredHands;
        private ICommand handDetailsCommand;

        /// <summary>
        /// The list shows the given hands with selectedHand selected. filteredHands are the
        /// database ids of the whole list the replayer was opened from (empty or null when there
        /// are none): export and the hand plot use them. Marks made anywhere are followed.
        /// </summary>
        public ReplayerHandListViewModel(List<DataView.HandIdViewProps> filteredHands, IEnumerable<ReplayerHandListItem> hands, ReplayerHandListItem selectedHand)
        {
            this.filteredHands = filteredHands ?? new List<DataView.HandIdViewProps>();
            markedHandsProvider = Workflow.Get<IMarkedHandsProvider>();

            // Each item's IsMarked is taken from the provider at creation; without a registered
            // provider every item starts unmarked.
            Hands = new ReplayerHandsCollection(hands.Select(x => new ReplayerHandListItemViewModel(x, markedHandsProvider != null && markedHandsProvider.IsHandMarked(x.Hand))));

            // The first selection is set without raising SelectedHandChanged: the replayer shows
            // that hand already.
            this.selectedHand = GetViewModelByHandModel(selectedHand) ?? Hands.FirstOrDefault();
            // Stays -1 only when the list is empty, or when the chosen item is not found in Hands.
            currentPosition = this.selectedHand == null ? -1 : Hands.IndexOf(this.selectedHand);

            // Each predicate guards its command's Execute method, which dereferences SelectedHand
            // or depends on the filter state.
            RemoveSelectedHandCommand = new RelayCommand(RemoveSelectedHandExecute, () => SelectedHand != null);
            MarkSelectedHandCommand = new RelayCommand(MarkSelectedHandExecute, () => SelectedHand != null && !SelectedHand.IsMarked);
            UnmarkSelectedHandCommand = new RelayCommand(UnmarkSelectedHandExecute, () => SelectedHand != null && SelectedHand.IsMarked);
            ExportAllHandsCommand = new RelayCommand(ExportAllHandsExecute, () => !isHandExportInProcess && Hands.Count > 0);
            NextHandCommand = new RelayCommand(OnNextHand, () => IsNextHandAvailable);
            PreviousHandCommand = new RelayCommand(OnPreviousHand, () => IsPreviousHandAvailable);
            ShowSelectedHandHistoryCommand = new RelayCommand(ShowSelectedHandHistoryExecute, () => SelectedHand != null);
            // Filtering and clearing are mutually exclusive: filter is offered only with no filter
            // applied, clear only with one.
            FilterHandsByCurrentTableCommand = new RelayCommand(FilterHands, () => SelectedHand != null && Hands.Filter == null);
            ClearFilterCommand = new RelayCommand(ClearFilter, () => Hands.Filter != null);
            HandDetailsCommand = new RelayCommand(OpenHandPlotWindow, () => SelectedHand != null);

            // Keeps IsMarked in sync with marks made in other windows for hands shown here.
            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe(OnHandMarked);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe(OnHandUnmarked);
        }

        /// <summary>
        /// Add and remove read the delegate, build the combined or reduced one and swap it in with
        /// CompareExchange only if the field still holds what was read, retrying otherwise, so
        /// concurrent subscribers don't overwrite each other.
        /// </summary>
        public event Action<ReplayerHandListItem> SelectedHandChanged
        {
            add
            {
                var current = selectedHandChangedHandler;
                Action<ReplayerHandListItem> comparand;
                do
                {
                    comparand = current;
                    var value2 = (Action<ReplayerHandListItem>) Delegate.Combine(comparand, value);
                    current = Interlocked.CompareExchange(ref selectedHandChangedHandler, value2, comparand);
                } while (current != comparand);
            }
            remove
            {
                var current = selectedHandChangedHandler;
                Action<ReplayerHandListItem> comparand;
                do
                {
                    comparand = current;
                    var value2 = (Action<ReplayerHandListItem>) Delegate.Remove(comparand, value);
                    current = Interlocked.CompareExchange(ref selectedHandChangedHandler, value2, comparand);
                } while (current != comparand);
            }
        }

        public ReplayerHandsCollection Hands
        {
            get => hands;
            set
            {
                hands = value;
                RaisePropertyChanged(nameof(Hands));
            }
        }

        public ReplayerHandListItemViewModel SelectedHand
        {
            get => selectedHand;
            set
            {
                // Ignored entirely during removal; RemoveSelectedHandExecute sets the selection
                // itself afterwards.
                if (isSelectedHandsChanging)
                {
                    return;
                }

                // Null is logged with a stack trace and rejected, so the selection can't be
                // cleared through this setter.
                if (value == null)
                {
                    LogSessions.Replayer.LogError($"SelectedHand can't be null\n{new StackTrace()}");
                    return;
                }

                // Reassigning the same item still refreshes currentPosition and raises
                // PropertyChanged, but not SelectedHandChanged.
                var valueChanged = !ReferenceEquals(selectedHand, value);

                selectedHand = value;
                currentPosition = Hands.IndexOf(value);

                if (valueChanged)
                {
                    OnSelectedHandChanged();
                }

                RaisePropertyChanged(nameof(SelectedHand));
            }
        }

        public ICommand RemoveSelectedHandCommand
        {
            get => removeSelectedHandCommand;
            set => removeSelectedHandCommand = value;
        }

        public ICommand MarkSelectedHandCommand
        {
            get => markSelectedHandCommand;
            set => markSelectedHandCommand = value;
        }

        public ICommand UnmarkSelectedHandCommand
        {
            get => unmarkSelectedHandCommand;
            set => unmarkSelectedHandCommand = value;
        }

        public ICommand ExportAllHandsCommand
        {
            get => exportAllHandsCommand;
            set => exportAllHandsCommand = value;
        }

        public ICommand NextHandCommand
        {
            get => nextHandCommand;
            set => nextHandCommand = value;
        }

        public ICommand PreviousHandCommand
        {
            get => previousHandCommand;
            set => previousHandCommand = value;
        }

        public ICommand ShowSelectedHandHistoryCommand
        {
            get => showSelectedHandHistoryCommand;
            set => showSelectedHandHistoryCommand = value;
        }

        public ICommand FilterHandsByCurrentTableCommand
        {
            get => filterHandsByCurrentTableCommand;
            set => filterHandsByCurrentTableCommand = value;
        }

        public ICommand ClearFilterCommand
        {
            get => clearFilterCommand;
            set => clearFilterCommand = value;
        }

        /// <summary>
        /// async void: the filter is applied before the reselection below, and exceptions surface
        /// on the calling context.
        /// </summary>
        private async void FilterHands()
        {
            if (SelectedHand.Model.Hand == null)
            {
                return;
            }

            await Hands.ApplyFilter(new ReplayerHandListFilter()
            {
                FilterByTable = true, TableFilterHand = SelectedHand.Model.Hand
            });

            if (Hands.Count == 0)
            {
                throw new InvalidOperationException("At least one hand should hit filter");
            }

            // Reselects the hand with the same game number, since filtering by its own table keeps
            // it; the lambda still sees the old selection. Falls back to the first hand.
            SelectedHand = Hands.FirstOrDefault(x => x.Model.Hand.GameNumber == SelectedHand.Model.Hand.GameNumber) ?? Hands.FirstOrDefault();
        }

        private async void ClearFilter()
        {
            await Hands.ClearFilter();
            // The selection resets to the first hand instead of keeping the current one.
            SelectedHand = Hands.FirstOrDefault();
        }

        public void RemoveSelectedHandExecute()
        {
            if (SelectedHand != null)
            {
                var index = Hands.IndexOf(SelectedHand);

                if (index != -1)
                {
                    // The flag must be set before RemoveAt so selection pushes caused by the
                    // removal don't run the setter mid-change.
                    isSelectedHandsChanging = true;
                    Hands.RemoveAt(index);
                }
                else
                {
                    return;
                }

                isSelectedHandsChanging = false;

                if (Hands.Count > 0)
                {
                    // Selects the item now at the removed index, or the last item. Example: 5
                    // hands, removing index 4 leaves 4, Min(4, 3) = 3; removing index 1 selects
                    // the hand that was at 2. If the list becomes empty, selectedHand keeps the
                    // removed item.
                    SelectedHand = Hands[Math.Min(index, Hands.Count - 1)];
                }
            }
        }

        public ICommand HandDetailsCommand
        {
            get => handDetailsCommand;
            set => handDetailsCommand = value;
        }

        public void MarkSelectedHandExecute()
        {
            // isMarking covers both the local flag change and the provider call, so a HandMarked
            // event raised from Mark is not applied again.
            isMarking = true;

            if (SelectedHand != null)
            {
                SelectedHand.IsMarked = true;
                markedHandsProvider.Mark(SelectedHand.Model.Hand);
            }

            isMarking = false;
        }

        public void UnmarkSelectedHandExecute()
        {
            isMarking = true;

            if (SelectedHand != null)
            {
                SelectedHand.IsMarked = false;
                markedHandsProvider.Unmark(SelectedHand.Model.Hand);
            }

            isMarking = false;
        }

        public void ShowSelectedHandHistoryExecute()
        {
            if (SelectedHand != null)
            {
                // Passes the raw hand history text of the selected hand; GetOrThrow fails if no
                // viewer service is registered.
                Workflow.GetOrThrow<IShowHandHistoryService>().ShowHandHistory(SelectedHand.Model.Hand.HHString, true);
            }
        }

        public async void ExportAllHandsExecute()
        {
            if (Hands.Count > 0)
            {
                isHandExportInProcess = true;

                // Prefers the ids of the whole originating list; otherwise exports the hands
                // currently in the list, which reflects any table filter.
                if (filteredHands.Count > 0)
                {
                    await new ExportHandsHelper().ExportWithDialog(filteredHands.Select(x => x.HandId),
                        Workflow.Get<TournamentSummaryRepository>(), false);
                }
                else
                {
                    await new ExportHandsHelper().ExportWithDialog(Hands.Select(x => x.Model.Hand),
                        Workflow.Get<TournamentSummaryRepository>(), false);
                }

                isHandExportInProcess = false;
            }
        }

        private void OnSelectedHandChanged()
        {
            // Handlers receive the underlying ReplayerHandListItem, not the view model.
            selectedHandChangedHandler?.Invoke(SelectedHand.Model);
        }

        private void OnHandMarked(ParseAndProcess.Hand a)
        {
            // Marks made by this instance were already applied in
            // MarkSelectedHandExecute/UnmarkSelectedHandExecute.
            if (!isMarking)
            {
                var viewModel = GetViewModelByHand(a);

                if (viewModel != null)
                {
                    viewModel.IsMarked = true;
                }
            }
        }

        private void OnHandUnmarked(ParseAndProcess.Hand a)
        {
            if (!isMarking)
            {
                var viewModel = GetViewModelByHand(a);

                if (viewModel != null)
                {
                    viewModel.IsMarked = false;
                }
            }
        }

        private ReplayerHandListItemViewModel GetViewModelByHandModel(ReplayerHandListItem a)
        {
            // Matches by model reference, so the constructor finds the initial selection only if
            // it is the same instance as in hands.
            return Hands.FirstOrDefault(x => x.Model == a);
        }

        private ReplayerHandListItemViewModel GetViewModelByHand(ParseAndProcess.Hand hand)
        {
            // Matches on game number and room rather than reference, so a Hand instance raised by
            // another window still finds its item.
            return Hands.FirstOrDefault(x =>
                x.Model.Hand.GameNumber == hand.GameNumber && x.Model.Hand.Room == hand.Room);
        }

        private ReplayerHandListItemViewModel GetViewModelByHandId(int handId)
        {
            // Returns the first item whose database id equals handId, or null.
            return Hands.FirstOrDefault(x => x.Model.Hand.IdInDatabase == handId);
        }

        /// <summary>
        /// Example: 3 hands at position 1 gives 3 &gt; 2, true; at position 2, false. At -1 with
        /// hands present, next moves to 0.
        /// </summary>
        public bool IsNextHandAvailable => Hands.Count > currentPosition + 1;

        /// <summary>
        /// Needs a position of at least 1, so there is an item before the current one.
        /// </summary>
        public bool IsPreviousHandAvailable => Hands.Count > 0 && currentPosition > 0;

        public void OnPreviousHand()
        {
            // The index is not range-checked here; PreviousHandCommand's predicate keeps it valid,
            // and OnSelectedHandChanged recomputes it from IndexOf.
            currentPosition--;
            OnSelectedHandChanged(Hands[currentPosition]);
        }

        public void OnNextHand()
        {
            currentPosition++;
            // Assigning through OnSelectedHandChanged raises SelectedHandChanged, so the replayer
            // loads the new hand.
            OnSelectedHandChanged(Hands[currentPosition]);
        }

        private void OpenHandPlotWindow()
        {
            // A database id of 0 sends the selected hand to the in-memory branch, which needs no
            // id.
            if (filteredHands.Count > 0 && SelectedHand.Model.Hand.IdInDatabase != 0)
            {
                // The lazy provider gets every id of the originating list plus the start position,
                // and a fresh HandsCache.
                var handIds = filteredHands.Select(x=> x.HandId).ToList();
                var selectedHandPosition = handIds.IndexOf(SelectedHand.Model.Hand.IdInDatabase);

                // Throws when the selected hand's id is not among filteredHands, e.g. a hand added
                // from outside that list.
                if (selectedHandPosition == -1)
                {
                    throw new InvalidOperationException("Selected hand not found in the list");
                }
                
                HandPlotService.OpenHandPlotWindow(SelectedHand.Model.Hand,
                    new HandPlotNavigationProviderLazy(handIds, selectedHandPosition, new HandsCache()));
            }
            else
            {
                var hands = Hands.Select(x => x.Model.Hand).ToList();
                // IndexOf compares Hand objects with their Equals, so the selected hand must be
                // found in the unfiltered projection of Hands.
                var selectedHandPosition = hands.IndexOf(SelectedHand.Model.Hand);

                if (selectedHandPosition == -1)
                {
                    throw new InvalidOperationException("Selected hands not found in the list");
                }

                HandPlotService.OpenHandPlotWindow(SelectedHand.Model.Hand, new HandPlotNavigationProvider(hands, selectedHandPosition));
            }
        }

        public void OnSelectedHandChanged(ReplayerHandListItemViewModel hand)
        {
            // A null hand is rejected by the setter, but currentPosition is still reset to -1
            // below.
            SelectedHand = hand;

            if (hand == null)
            {
                currentPosition = -1;
            }
            else
            {
                // Recomputed here too because the setter does nothing while a removal is in
                // progress.
                currentPosition = Hands.IndexOf(hand);
            }
        }
    }
}
