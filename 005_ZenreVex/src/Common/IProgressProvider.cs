using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// State of a long operation, polled by a progress view; Started and Completed mark the run.
    /// </summary>
    public interface IProgressProvider
    {
        string ProgressDetails { get; }

        string CurrentOperationDescription { get; }

        TimeSpan ElapsedTime { get; }

        double ProgressPercents { get; }

        bool PerformingProgresslessOperation { get; }

        event Action Started;

        event Action Completed;
    }
}
