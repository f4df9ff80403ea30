using System;
using System.Diagnostics;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a manual light import: counts the hands saved, the duplicates and the hands that
    /// could not be read, and gives the progress over the files to import.
    /// </summary>
    public class LightImportObserver : ILightImportObserver, IProgressProvider
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private int _handsImported;
        private int _duplicates;
        private int _errors;
        private int _filesProcessed;

        public event Action Started;
        public event Action Completed;
        public event Action OperationChanged;

        public int FilesToImportCount { get; set; }

        public int HandsImportedCount => _handsImported;
        public int DuplicatesCount => _duplicates;
        public int ErrorsCount => _errors;
        public int FilesProcessedCount => _filesProcessed;

        public bool PerformingProgresslessOperation { get; set; }

        public string CurrentOperationDescription { get; set; }

        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        public double ProgressPercents => FilesToImportCount > 0 ? Math.Min(100d, _filesProcessed * 100d / FilesToImportCount) : 0;

        public string ProgressDetails => $"{_handsImported} hands, {_duplicates} duplicates, {_errors} errors";

        /// <summary>
        /// Tells the progress view that the operation text or mode changed.
        /// </summary>
        public void OnOperationChanged()
        {
            OperationChanged?.Invoke();
        }

        public void OnPreviewStarted()
        {
        }

        public void OnStarted()
        {
            _stopwatch.Start();
            Started?.Invoke();
        }

        public void OnPreviewStopped()
        {
        }

        public void OnStopped()
        {
            _stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnCompleted()
        {
            _stopwatch.Stop();
            Completed?.Invoke();
        }

        public void OnDuplicate(HandLightParseResult handLight)
        {
            Interlocked.Increment(ref _duplicates);
        }

        public void OnError(string hh)
        {
            Interlocked.Increment(ref _errors);
        }

        public void OnHandImported(HandLightParseResult handLight)
        {
            Interlocked.Increment(ref _handsImported);
        }

        public void OnFileProcessed(string filePath)
        {
            Interlocked.Increment(ref _filesProcessed);
        }
    }
}
