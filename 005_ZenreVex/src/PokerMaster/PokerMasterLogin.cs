/*
 * Prism event type carrying an object payload for publish and subscribe.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterLogin : CompositePresentationEvent<object>
    {
    }
}
