namespace Common.CompositeEvents
{
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Prism event whose payload is the object of type T that was just saved.
    /// </summary>
    public class ObjectSaved<T> : CompositePresentationEvent<T>
    {
        
    }
}
