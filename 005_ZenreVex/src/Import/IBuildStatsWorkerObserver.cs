/*
 * Observes stats building: it receives each handled hand, notices around saving the players cache,
 * and hands that hit errors.
 */
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface IBuildStatsWorkerObserver: IEnumerationWorkerObserver<Hand>
    {
        void OnPreviewSavePlayersCache();
        void OnPlayersCacheSaved();
        void OnErrorInHand(Hand hand);
    }
}
