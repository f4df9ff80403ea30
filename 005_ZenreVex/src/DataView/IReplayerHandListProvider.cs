using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The list a hand was opened from, so the hand plot and the replayer can step through it.
    /// </summary>
    public interface IReplayerHandListProvider
    {
        /// <summary>
        /// Ids of every hand of the list, including those not loaded yet.
        /// </summary>
        List<HandIdViewProps> GetReplayerHandList(Hand hand);

        /// <summary>
        /// The hands of the list already loaded.
        /// </summary>
        List<HandViewProps> GetReplayerInitialHands(Hand hand);
    }
}
