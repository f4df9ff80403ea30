using System;
using System.Threading;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Follows a manual light import: counts the hands saved, the duplicates and the hands that
    /// could not be read, and gives the progress over the files to import.
    /// </summary>
    public class LightImportObserver : ImportObserverBase, ILightImportObserver
    {
        private int _handsImported;
        private int _duplicates;
        private int _filesProcessed;

        public event Action OperationChanged;

        public int FilesToImportCount { get; set; }

        public int HandsImportedCount => _handsImported;
        public int DuplicatesCount => _duplicates;
        public int FilesProcessedCount => _filesProcessed;

        public override double ProgressPercents => FilesToImportCount > 0 ? Math.Min(100d, _filesProcessed * 100d / FilesToImportCount) : 0;

        public override string ProgressDetails => $"{_handsImported} hands, {_duplicates} duplicates, {ErrorsCount} errors";

        /// <summary>
        /// Tells the progress view that the operation text or mode changed.
        /// </summary>
        public void OnOperationChanged()
        {
            OperationChanged?.Invoke();
        }

        public void OnDuplicate(HandLightParseResult handLight)
        {
            Interlocked.Increment(ref _duplicates);
        }

        public void OnError(string hh)
        {
            CountError();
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
