namespace ZenreVex.Replayer
{
    /// <summary>
    /// The price of a call: the amount to call against the pot before the action. Percents is
    /// the share of the pot after the call that the call makes up, which is the equity the call
    /// needs; e.g. 10 to call into 30 gives 25.
    /// </summary>
    public class PotOdds
    {
        public PotOdds(double amountToCall, double pot)
        {
            AmountToCall = amountToCall;
            Pot = pot;
        }

        public double AmountToCall { get; }

        public double Pot { get; }

        public double Percents => AmountToCall + Pot > 0 ? AmountToCall / (AmountToCall + Pot) * 100 : 0;

        public override string ToString()
        {
            return $"{Percents:0.#}%";
        }
    }
}
