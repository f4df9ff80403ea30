/*
 * Wraps a Worker and a progress provider as a view model whose properties raise change
 * notifications for binding. Update copies the provider's current progress, operation text,
 * details and elapsed time into those properties, and the timer tick handler forwards to it. The
 * private helpers go through DispatcherHelper to set the working, stopping and completed flags and
 * to start or stop the timer together. StartAsync runs the worker's Start on a separate task, and
 * StopExecute asks it to stop. The two commands' can-execute checks depend on IsWorking and
 * IsStopping.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Windows.Threading;

    using global::Common;

    using ZenreVex.Import;

    public class WorkerViewModel : ObservableObject
    {
        /// <summary>
        /// StartAsync and StopExecute call this directly, so it must be assigned before either
        /// command runs.
        /// </summary>
        private Worker worker;

        /// <summary>
        /// Update reads this provider, so it must be set before Update is reached.
        /// </summary>
        private IWorkerProgressProvider workerProgressProvider;

        private double progressPercents;

        private string progressDetails;

        private string progressTime;

        private string operationDescription;

        private bool isCompleted;

        private bool isPerformingProgresslessOperation;

        private bool isWorking;

        private bool isStopping;

        public Worker Worker
        {
            get
            {
                return this.worker;
            }
            set
            {
                this.worker = value;
            }
        }

        public IWorkerProgressProvider IWorkerProgressProvider
        {
            get
            {
                return this.workerProgressProvider;
            }

            set
            {
                this.workerProgressProvider = value;
            }
        }

        public double ProgressPercents
        {
            get
            {
                return this.progressPercents;
            }
            set
            {
                this.progressPercents = value;
                this.RaisePropertyChanged(nameof(this.ProgressPercents));
            }
        }

        public string ProgressDetails
        {
            get
            {
                return this.progressDetails;
            }
            set
            {
                this.progressDetails = value;
                this.RaisePropertyChanged(nameof(this.ProgressDetails));
            }
        }

        public string ElapsedTimeString
        {
            get
            {
                return this.progressTime;
            }
            set
            {
                this.progressTime = value;
                this.RaisePropertyChanged(nameof(this.ElapsedTimeString));
            }
        }

        public string CurrentOperationDescription
        {
            get
            {
                return this.operationDescription;
            }
            set
            {
                this.operationDescription = value;
                this.RaisePropertyChanged(nameof(this.CurrentOperationDescription));
            }
        }

        public bool IsCompleted
        {
            get
            {
                return this.isCompleted;
            }
            set
            {
                this.isCompleted = value;
                this.RaisePropertyChanged(nameof(this.IsCompleted));
            }
        }

        public bool IsPerformingProgresslessOperation
        {
            get
            {
                return this.isPerformingProgresslessOperation;
            }
            set
            {
                this.isPerformingProgresslessOperation = value;
                this.RaisePropertyChanged(nameof(this.IsPerformingProgresslessOperation));
            }
        }

        public bool IsWorking
        {
            get
            {
                return this.isWorking;
            }
            set
            {
                this.isWorking = value;
                this.RaisePropertyChanged(nameof(this.IsWorking));
            }
        }

        public bool IsStopping
        {
            get
            {
                return this.isStopping;
            }
            set
            {
                this.isStopping = value;
                this.RaisePropertyChanged(nameof(this.IsStopping));
            }
        }

        //============================================================================================================
        // Timers
        //============================================================================================================

        private System.Windows.Threading.DispatcherTimer timer;

        private static int delayUpdateMiliseconds = 500;

        //============================================================================================================
        // Progress for long project work
        //============================================================================================================

        private void Update()
        {
            // Each value goes through its property setter, so PropertyChanged is raised on every
            // refresh even when the value is unchanged.
            this.ProgressPercents = this.IWorkerProgressProvider.ProgressPercents;
            this.CurrentOperationDescription = this.IWorkerProgressProvider.CurrentOperationDescription;
            this.IsPerformingProgresslessOperation = this.IWorkerProgressProvider.PerformingProgresslessOperation;
            this.ProgressDetails = this.IWorkerProgressProvider.ProgressDetails;

            var ts = this.IWorkerProgressProvider.ElapsedTime;
            // Hours come from TotalHours cast to long, so runs past a day keep counting up instead
            // of wrapping. Minutes and seconds are the 0-59 components and are not zero-padded,
            // e.g. 25 h 3 min 7 s shows as "25:3:7".
            this.ElapsedTimeString = string.Format("{0}:{1}:{2}", (long)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        //============================================================================================================
        // Business Logic Section
        //============================================================================================================

        private void AddUpdateAppDispatcherHandler(object sender, EventArgs e)
        {
            // Matches the EventHandler signature so it can serve as a timer tick handler. It only
            // forwards to Update.
            this.Update();
        }

        private void StartCommandUpdateHelper()
        {
            // Resets IsCompleted and starts the timer in the same DispatcherHelper call, so
            // progress refreshes begin as the working state is shown.
            DispatcherHelper.Invoke(() =>
            {
                this.IsWorking = true;
                this.IsCompleted = false;
                this.timer.Start();
            }, DispatcherPriority.Normal);
        }

        private void StopCommandUpdateHelper()
        {
           // Only marks the stop request. IsWorking and the timer are left alone until the worker
           // actually ends.
           DispatcherHelper.Invoke(() => { this.IsStopping = true; }, DispatcherPriority.Normal);
        }

        private void StopExecuteUpdateHelper()
        {
            // Unlike the completing helper, this one leaves IsCompleted unchanged, so an
            // interrupted run is not shown as finished.
            DispatcherHelper.Invoke(() =>
            {
                this.IsWorking = false;
                this.IsStopping = false;

                this.timer.Stop();
            }, DispatcherPriority.Normal);
        }

        private void ComletingHelper()
        {
            // The normal end of a run: clears both activity flags, marks completion and stops
            // refreshing progress.
            DispatcherHelper.Invoke(() =>
            {
                this.IsWorking = false;
                this.IsStopping = false;
                this.IsCompleted = true;
                this.timer.Stop();
            }, DispatcherPriority.Normal);
        }

        private void InitializeCommands()
        {
            // Each command pairs an action with a predicate, so Start stays disabled while working
            // and Stop is disabled when idle or already stopping.
            this.StartCommand = new RelayCommand(this.StartExecute, this.StartExecuteCanExecute);
            this.StopCommand = new RelayCommand(this.StopExecute, this.StopExecuteCanExecute);
        }

        public ICommand StartCommand { get; set; }

        public ICommand StopCommand { get; set; }

        /// <summary>
        /// This is async void so it can back a command. The caller cannot await it, and an
        /// exception from StartAsync is not returned to the caller.
        /// </summary>
        public virtual async void StartExecute()
        {
            await this.StartAsync();
        }

        public virtual async Task StartAsync()
        {
            // Set before the task starts so StartExecuteCanExecute already returns false, which
            // blocks a second start.
            this.IsWorking = true;

            // Start runs away from the calling thread, and the await finishes when it returns.
            // IsWorking is not reset here.
            await Task.Factory.StartNew(this.Worker.Start);
        }

        public virtual void StopExecute()
        {
            // Set before Stop is called so StopExecuteCanExecute returns false at once, which
            // blocks repeated stop requests while the worker winds down.
            this.IsStopping = true;

            this.Worker.Stop();
        }

        private bool StartExecuteCanExecute()
        {
            return !this.IsWorking;
        }

        private bool StopExecuteCanExecute()
        {
            // Example: IsWorking true and IsStopping false enables Stop. After StopExecute sets
            // IsStopping, Stop is disabled.
            return this.IsWorking && !this.IsStopping;
        }
    }
}
