using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Prism event published with the hand strength cell whose empty state changed.
    /// </summary>
    public class HandStrengthCellIsEmptyChanged : CompositePresentationEvent<HandStrengthCardCellViewModel> { }
}
