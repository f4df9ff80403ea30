/*
 * Prism event type with an object payload, used through the event aggregator.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterKeyNotFound : CompositePresentationEvent<object>
    {
    }
}
