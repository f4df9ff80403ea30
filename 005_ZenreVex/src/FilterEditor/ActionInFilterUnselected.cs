/*
 * Declares a Prism CompositePresentationEvent with an ActionInFilterViewModel as its payload.
 */
using ZenreVex.FilterEditor;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel> { }
}
