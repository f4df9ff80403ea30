using System;

namespace ZenreVex.Poker
{
    public partial class PocketCardsHoldem
    {
        /// <summary>
        /// Two hole cards in any order; Init puts the higher card first.
        /// </summary>
        public PocketCardsHoldem(Card firstCard, Card secondCard)
        {
            Init(firstCard, secondCard);
        }

        public PocketCardsHoldem(Card[] cards)
        {
            if (cards == null)
                throw new ArgumentException("cards is null");
            if (cards.Length != 2)
                throw new ArgumentException($"Invalid amount of cards. Expected 2 but was \"{cards.Length}\"");

            Init(cards[0], cards[1]);
        }
    }
}
