using Common;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Registers the replayer services: the hand history window.
    /// </summary>
    public class ReplayerModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IShowHandHistoryService>(new ShowHandHistoryService());
        }
    }
}
