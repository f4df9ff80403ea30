using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Hole cards of a Hold'em or an Omaha hand.
    /// </summary>
    public interface IPocketCards
    {
        /// <summary>
        /// The cards written one after another, e.g. "AhJs".
        /// </summary>
        string AbbreviationAhJs { get; }

        List<Card> Cards { get; }
    }
}
