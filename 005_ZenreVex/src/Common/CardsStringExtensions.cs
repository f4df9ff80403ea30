using System.Collections.Generic;

namespace ZenreVex.Common
{
    public static class CardsStringExtensions
    {
        /// <summary>
        /// Puts the separator between the cards of a card string with two characters per card,
        /// e.g. "AhKd2c" with " " gives "Ah Kd 2c". Null stays null.
        /// </summary>
        public static string SplitCards(this string cards, string separator)
        {
            if (cards == null)
                return null;

            var result = new List<string>();
            for (int i = 0; i + 1 < cards.Length; i += 2)
                result.Add(cards.Substring(i, 2));
            return string.Join(separator, result);
        }
    }
}
