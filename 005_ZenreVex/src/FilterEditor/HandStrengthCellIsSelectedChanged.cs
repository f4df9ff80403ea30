using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Prism event published with the hand strength cell whose selected state changed.
    /// </summary>
    public class HandStrengthCellIsSelectedChanged : CompositePresentationEvent<HandStrengthCardCellViewModel> { }
}
