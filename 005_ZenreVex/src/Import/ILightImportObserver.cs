/*
 * Adds light-import notices to the worker lifecycle callbacks: one for each imported hand, each
 * duplicate, each failing hand text and each finished file.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface ILightImportObserver: IWorkerObserver
    {
        void OnDuplicate(HandLightParseResult handLight);
        void OnError(string hh);
        void OnHandImported(HandLightParseResult handLight);
        void OnFileProcessed(string filePath);
    }
}
