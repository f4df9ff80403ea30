/*
 * Tells a listener when each tournament summary is imported and when the whole import completes.
 */
namespace ZenreVex.Import
{
    public interface ITournamentSummariesImportObserver
    {
        void OnSummaryImported();
        void OnSummariesImportCompleted();
    }
}
