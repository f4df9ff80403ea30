/*
 * Holds the investment and bet amount arrays plus the uncalled bet, from which the final pot is
 * derived.
 */
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live
{
    public class SummaryDataLive
    {
        public double[] Investments { get; set; }
        public double[] BetAmounts { get; set; }

        public double UncalledBet { get; set; }
        public int UncalledBetSetNmb { get; set; }

        /// <summary>
        /// Investments {1, 2, 5} with UncalledBet 3 gives 8 - 3 = 5.
        /// </summary>
        public double FinalPot => this.Investments.Sum() - UncalledBet;
    }
}
