using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Cards of a board or cards string as stored on hands, e.g. "AhKd2c".
    /// </summary>
    public static class CardStringExtensions
    {
        /// <summary>
        /// The cards of the string (see CardParseExtensions.ReadCards); null for a null string.
        /// </summary>
        public static List<Card> GetCards(this string cards)
        {
            return cards.ReadCards();
        }
    }
}
