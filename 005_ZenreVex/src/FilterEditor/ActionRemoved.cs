/*
 * Declares a Prism CompositePresentationEvent that publishes an ActionInFilterViewModel to
 * subscribers.
 */
using ZenreVex.FilterEditor;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionRemoved : CompositePresentationEvent<ActionInFilterViewModel> { }
}
