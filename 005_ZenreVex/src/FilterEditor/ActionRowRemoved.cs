/*
 * Declares a Prism CompositePresentationEvent whose payload is an ActionRowViewModel.
 */
using ZenreVex.FilterEditor;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionRowRemoved : CompositePresentationEvent<ActionRowViewModel> { }
}
