using System;
using System.Diagnostics;
using System.Threading;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Common part of the import observers: times the run from start to stop or completion, counts
    /// the errors and holds the current operation shown by the progress view.
    /// </summary>
    public abstract class ImportObserverBase : IWorkerObserver, IProgressProvider
    {
        protected readonly Stopwatch Stopwatch = new Stopwatch();
        private int _errors;

        public event Action Started;
        public event Action Completed;

        public int ErrorsCount => _errors;

        public bool PerformingProgresslessOperation { get; set; }

        public string CurrentOperationDescription { get; set; }

        public TimeSpan ElapsedTime => Stopwatch.Elapsed;

        public abstract double ProgressPercents { get; }

        public abstract string ProgressDetails { get; }

        protected void CountError()
        {
            Interlocked.Increment(ref _errors);
        }

        public void OnPreviewStarted()
        {
        }

        public void OnStarted()
        {
            Stopwatch.Start();
            Started?.Invoke();
        }

        public void OnPreviewStopped()
        {
        }

        public void OnStopped()
        {
            Stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnCompleted()
        {
            Stopwatch.Stop();
            Completed?.Invoke();
        }
    }
}
