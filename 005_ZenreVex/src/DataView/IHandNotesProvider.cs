namespace ZenreVex.DataView
{
    /// <summary>
    /// Source of the notes shown with a hand in the hand plot window.
    /// </summary>
    public interface IHandNotesProvider
    {
    }
}
