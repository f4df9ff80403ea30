/*
 * A Prism composite event type carrying a T payload, with no members.
 */
namespace Common.CompositeEvents
{
    using Microsoft.Practices.Prism.Events;

    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
        
    }
}
