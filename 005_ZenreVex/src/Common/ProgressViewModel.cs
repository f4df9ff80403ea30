/*
 * Mirrors a progress provider's state into bindable properties for a progress view. The provider's
 * Started event, run through DispatcherHelper.Invoke, sets IsWorking and starts a 500 ms
 * DispatcherTimer. Each tick copies the provider's details, description, percentage, progressless
 * flag and elapsed time. Completed does one last copy, then clears IsWorking and stops the timer.
 * Every setter raises PropertyChanged, so the values reach bindings on every tick, even when they
 * are unchanged.
 */
using System;
using System.Windows.Threading;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class ProgressViewModel : ObservableObject
    {
        private IProgressProvider progressProvider;
        private DispatcherTimer timer;
        /// <summary>
        /// The poll period in milliseconds, read once per instance when its timer is built.
        /// </summary>
        private static int timerInterval = 500;
        private string progressDetails;
        private string currentOperationDescription;
        private string elapsedTimeString;
        private double progressPercents;
        private bool performingProgresslessOperation;
        private bool isWorking;

        /// <summary>
        /// Polls the provider while its work runs: from its Started to its Completed event.
        /// </summary>
        public ProgressViewModel(IProgressProvider progressProvider)
        {
            // The event handlers below subscribe to the constructor argument, so assigning a new
            // IProgressProvider later changes what is polled but not which events start and stop
            // the polling.
            IProgressProvider = progressProvider;
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timerInterval) };
            // A DispatcherTimer ticks on the dispatcher of the thread that created it, so
            // UpdateProgress sets bound properties on the UI thread as long as this view model is
            // constructed there.
            timer.Tick += (s, e) => UpdateProgress();
            progressProvider.Started += () => DispatcherHelper.Invoke(OnWorkStarted);
            progressProvider.Completed += () => DispatcherHelper.Invoke(() =>
            {
                // The final copy runs before the timer stops, so the view shows the provider's end
                // state rather than values from the last tick, up to 500 ms old.
                UpdateProgress();
                OnWorkStopped();
            });
        }
        public IProgressProvider IProgressProvider {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return progressProvider;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                progressProvider = value;
            }
        }

        public string ProgressDetails {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return progressDetails;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                progressDetails = value;
                RaisePropertyChanged("ProgressDetails");
            }
        }

        /// <summary>
        /// The string passed to RaisePropertyChanged must match this property's own spelling, or
        /// bindings miss the update.
        /// </summary>
        public string CurrentOperationDesctription {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return currentOperationDescription;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currentOperationDescription = value;
                RaisePropertyChanged("CurrentOperationDesctription");
            }
        }

        public string ElapsedTimeString {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return elapsedTimeString;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                elapsedTimeString = value;
                RaisePropertyChanged("ElapsedTimeString");
            }
        }

        public double ProgressPercents {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return progressPercents;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                progressPercents = value;
                RaisePropertyChanged("ProgressPercents");
            }
        }

        public bool PerformingProgresslessOperation {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return performingProgresslessOperation;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                performingProgresslessOperation = value;
                RaisePropertyChanged("PerformingProgresslessOperation");
            }
        }

        public bool IsWorking {[MethodImpl(MethodImplOptions.NoInlining)]get
            {
                return isWorking;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isWorking = value;
                RaisePropertyChanged("IsWorking");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgress()
        {
            ProgressDetails = IProgressProvider.ProgressDetails;
            CurrentOperationDesctription = IProgressProvider.CurrentOperationDescription;
            ProgressPercents = IProgressProvider.ProgressPercents;
            PerformingProgresslessOperation = IProgressProvider.PerformingProgresslessOperation;
            System.TimeSpan elapsedTime = IProgressProvider.ElapsedTime;
            // A custom format with escaped colons: 1 h 2 min 5 s gives "01:02:05". The hh field
            // holds only the hours component, so 26 hours shows as "02:00:00".
            ElapsedTimeString = elapsedTime.ToString("hh\\:mm\\:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWorkStarted()
        {
            IsWorking = true;
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWorkStopped()
        {
            IsWorking = false;
            timer.Stop();
        }
    }
}
