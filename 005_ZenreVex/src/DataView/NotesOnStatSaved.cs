using Microsoft.Practices.Prism.Events;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Published after the notes written on a stat of a player were saved.
    /// </summary>
    public class NotesOnStatSaved : CompositePresentationEvent<NotesSavedEventArgs>
    {
    }
}
