using System;
using System.Diagnostics;

namespace ZenreVex.Common
{
    /// <summary>
    /// Counts the bytes of a download and shows them as progress: no percentage until the size is
    /// known, then the share received.
    /// </summary>
    public class DownloadProgressObserver : IDownloadProgressObserver, IProgressProvider
    {
        private const double BytesInMegabyte = 1024 * 1024;

        private readonly Stopwatch stopwatch = new Stopwatch();
        private int size;
        private int received;

        public event Action Started;

        public event Action Completed;

        public string ProgressDetails => size > 0
            ? string.Format("{0:F1} / {1:F1} MB", received / BytesInMegabyte, size / BytesInMegabyte)
            : string.Format("{0:F1} MB", received / BytesInMegabyte);

        public string CurrentOperationDescription { get; private set; }

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        public double ProgressPercents => size > 0 ? Math.Min(100.0, received * 100.0 / size) : 0;

        public bool PerformingProgresslessOperation => size <= 0;

        public void OnDownloadStarted()
        {
            size = 0;
            received = 0;
            CurrentOperationDescription = "Downloading update";
            stopwatch.Restart();
            Started?.Invoke();
        }

        public void OnDownloadSizeKnown(int size)
        {
            this.size = size;
        }

        public void OnBytesReceived(int count)
        {
            received += count;
        }

        public void OnDownloadCompleted()
        {
            stopwatch.Stop();
            CurrentOperationDescription = "Download completed";
            Completed?.Invoke();
        }
    }
}
