using System;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Where the replayed hand stands, so the navigation knows which moves are possible.
    /// </summary>
    public interface IReplayerHandNavigationStateProvider
    {
        Streets CurrentStreet { get; }

        bool IsNextActionAvailable { get; }

        bool IsPreviousActionAvailable { get; }

        /// <summary>
        /// The last street the hand reached.
        /// </summary>
        Streets LastStreet { get; }

        event Action StateUpdated;
    }
}
