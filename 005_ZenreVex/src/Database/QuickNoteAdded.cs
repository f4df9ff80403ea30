using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Prism event published after a quick note was saved.
    /// </summary>
    public class QuickNoteAdded : CompositePresentationEvent<QuickNoteAddedEventArgs>
    {
    }
}
