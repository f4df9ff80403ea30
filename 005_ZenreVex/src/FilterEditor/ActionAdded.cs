/*
 * Declares a Prism CompositePresentationEvent whose payload is an ActionInFilterViewModel.
 */
using ZenreVex.FilterEditor;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionAdded : CompositePresentationEvent<ActionInFilterViewModel> { }
}
