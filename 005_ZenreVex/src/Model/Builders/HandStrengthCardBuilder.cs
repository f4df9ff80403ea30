namespace ZenreVex.Model.Builders
{
    /// <summary>
    /// Builds a hand strength card of one cell, for example new
    /// HandStrengthCardBuilder().FlopHand(HandValues.TopPair).Build().
    /// </summary>
    public class HandStrengthCardBuilder
    {
        private readonly HandStrengthCardCell cell = new HandStrengthCardCell();

        public HandStrengthCardBuilder FlopHand(HandValues value)
        {
            cell.FlopHandValueMask = value;
            return this;
        }

        public HandStrengthCardBuilder TurnHand(HandValues value)
        {
            cell.TurnHandValueMask = value;
            return this;
        }

        public HandStrengthCardBuilder RiverHand(HandValues value)
        {
            cell.RiverHandValueMask = value;
            return this;
        }

        public HandStrengthCard Build()
        {
            var card = new HandStrengthCard();
            card.Items.Add(cell);
            return card;
        }
    }
}
