using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Событие нажатия карточки действия.
    /// </summary>
    public class ActionRowSelected : CompositePresentationEvent<ActionRowViewModel>
    {
    }
}
