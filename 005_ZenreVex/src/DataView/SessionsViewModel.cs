/*
 * Loads session view models and a summary from player statistics data on a background task and
 * exposes them as bindable properties. Load resets an event under a lock, runs the subclass's
 * GetSessions off the calling thread, then publishes the sessions, a collection view, the first
 * selection and the summary before setting the event again. WaitWhileLoading blocks on that event,
 * and Dispose marks the object disposed, releases waiters and disposes the event under the same
 * lock.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    public abstract class SessionsViewModel<TViewModel, TSummary> : ObservableObject,
        ISessionsViewModel, IDisposable
    {
        protected object LockObject = new object();

        /// <summary>
        /// Guards _disposed and every Set or Reset on Loaded so that none of them runs on a
        /// disposed event.
        /// </summary>
        private readonly object SyncRoot = new object();

        private bool _disposed;
        /// <summary>
        /// Signaled whenever no load is running; Load resets it and sets it again after the results
        /// are published.
        /// </summary>
        private ManualResetEvent Loaded;

        private ObservableCollection<TViewModel> _Sessions;
        private ListCollectionView _listCollectionView;
        private TViewModel _selectedSession;
        private bool _empty;
        private bool _loading;
        private bool _loaded;
        private TSummary _summary;
        private PlayerStatisticsData _psd;
        private ReportDateRange _reportDateRange;

        /// <summary>
        /// Starts empty and not loading, so WaitWhileLoading returns at once until a load starts.
        /// </summary>
        protected SessionsViewModel()
        {
            Loaded = new ManualResetEvent(true);
            _Sessions = new ObservableCollection<TViewModel>();
        }

        public ObservableCollection<TViewModel> Sessions {
            get => _Sessions;
            set {
                _Sessions = value;
                RaisePropertyChanged();
            }
        }
        public ListCollectionView SessionsView {
            get => _listCollectionView;
            set {
                _listCollectionView = value;
                RaisePropertyChanged();
            }
        }

        public TViewModel SelectedSession {
            get => _selectedSession;
            set {
                // Compared before assignment so the handler runs only on a real change, while the
                // property change is raised every time.
                bool selectionChanged = !Equals(_selectedSession, value);
                _selectedSession = value;
                RaisePropertyChanged();

                if(selectionChanged)
                    SelectedSessionChangedHandler(value);
            }
        }
        public bool IsEmpty {
            get => _empty;
            set {
                _empty = value;
                RaisePropertyChanged();
            }
        }
        public bool IsLoading {
            get => _loading;
            set {
                _loading = value;
                RaisePropertyChanged();
            }
        }
        public bool IsLoaded {
            get => _loaded;
            set {
                _loaded = value;
                RaisePropertyChanged();
            }
        }
        
        public TSummary Summary {
            get => _summary;
            set {
                _summary = value;
                RaisePropertyChanged();
            }
        }

        public PlayerStatisticsData Psd {
            get => _psd;
            set => _psd = value;
        }
        public ReportDateRange ReportDateRange {
            get => _reportDateRange;
            set => _reportDateRange = value;
        }
        
        public void WaitWhileLoading()
        {
            // A disposed object returns at once rather than waiting on a disposed event.
            lock(SyncRoot){
                if(_disposed)
                    return;
            }
            Loaded?.WaitOne();
        }
        
        public async Task Load()
        {
            LogSessions.Main.EnterMethod("LoadSessions");
            
            // With no data the load ends here, leaving IsLoading and the event untouched.
            IsEmpty = Psd == null;
            if(IsEmpty){
                LogSessions.Main.LeaveMethod("LoadSessions");
                return;
            }
            IsLoading = true;
            lock(SyncRoot){
                if(!_disposed)
                    Loaded?.Reset();
            }
            IsLoaded = false;
            TSummary summary = default;
            // Psd is read again inside the task because its setter is public and it may have been
            // cleared; the out value lands in the captured summary, which is read after the await.
            var ret = await Task<ObservableCollection<TViewModel>>.Factory.StartNew(() => Psd == null ? null : GetSessions(Psd, out summary).ToObservableCollection());
            // A null result keeps the previous sessions and summary, but the event is still set
            // and the flags below are still updated.
            if(ret != null){
                // IsEmpty was set false above for non-null data, so only an empty result turns it
                // back on.
                if(ret.Count == 0)
                    IsEmpty = true;
                Sessions = ret;
                SessionsView = new ListCollectionView(Sessions);
                // Goes through the setter, so the handler fires when the first session differs
                // from the old selection; an empty list selects the default value.
                SelectedSession = Sessions.FirstOrDefault();
                Summary = summary;
                
            }
            lock(SyncRoot){
                if(!_disposed)
                    Loaded?.Set();
            }

            IsLoading = false;
            IsLoaded = true;
            LogSessions.Main.LeaveMethod("LoadSessions");
        }

        protected abstract IEnumerable<TViewModel> GetSessions(PlayerStatisticsData psd, out TSummary summary);

        protected virtual void SelectedSessionChangedHandler(TViewModel value)
        {
        }

        public void Dispose()
        {
            lock(SyncRoot){
                _disposed = true;
                // Set before disposing so that threads blocked in WaitWhileLoading are released.
                Loaded?.Set();
                Loaded?.Dispose();
            }
        }
    }
}
