/*
 * Prism pub/sub event type whose payload is typed as object.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterPacketBodyDecrypted : CompositePresentationEvent<object>
    {
    }
}
