namespace Common.CompositeEvents
{
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Published once when the application starts shutting down; the payload is not used.
    /// </summary>
    public class ApplicationClosing : CompositePresentationEvent<object>
    {
    }
}
