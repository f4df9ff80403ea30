/*
 * Prism event type with an object payload and no members of its own.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    public class SubscriptionChanged : CompositePresentationEvent<object>
    {
    }
}
