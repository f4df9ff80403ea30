using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Remembers which hands the user marked; a hand is known by its room and game number.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        void Mark(Hand hand);

        void Unmark(Hand hand);

        bool IsHandMarked(Hand hand);

        /// <summary>
        /// The stored hands that are marked, the latest mark first.
        /// </summary>
        List<Hand> GetMarkedHands();
    }
}
