using ZenreVex.DataModel;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    /// <summary>
    /// Prism event whose payload is the notes of a player or alias just saved.
    /// </summary>
    public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
    {
    }
}
