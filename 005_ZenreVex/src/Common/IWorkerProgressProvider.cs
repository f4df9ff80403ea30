using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Progress of a Worker's job, polled by WorkerViewModel.
    /// </summary>
    public interface IWorkerProgressProvider
    {
        double ProgressPercents { get; }

        string CurrentOperationDescription { get; }

        bool PerformingProgresslessOperation { get; }

        string ProgressDetails { get; }

        TimeSpan ElapsedTime { get; }
    }
}
