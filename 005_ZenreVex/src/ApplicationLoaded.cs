using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    /// <summary>
    /// Published once the main window has loaded; the payload is unused (null).
    /// </summary>
    public class ApplicationLoaded : CompositePresentationEvent<object>
    {
    }
}
