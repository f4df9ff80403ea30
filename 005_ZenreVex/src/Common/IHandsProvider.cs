using ZenreVex.ParseAndProcess;

namespace ZenreVex.Common
{
    /// <summary>
    /// Gives a stored hand by its id in the database.
    /// </summary>
    public interface IHandsProvider
    {
        Hand GetHand(int idInDatase);
    }
}
