/*
 * Declares a Prism CompositePresentationEvent that carries an ActionRowViewModel payload.
 */
using ZenreVex.FilterEditor;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionRowUnselected : CompositePresentationEvent<ActionRowViewModel> { }
}
