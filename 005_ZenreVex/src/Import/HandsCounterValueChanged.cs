using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Prism event raised when a player's hand counter changes.
    /// </summary>
    public class HandsCounterValueChanged : CompositePresentationEvent<HandsCounterValueChangedArgs>
    {
    }
}
