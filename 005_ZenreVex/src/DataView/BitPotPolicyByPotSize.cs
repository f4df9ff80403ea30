/*
 * Decides whether a hand is a big win or a big loss by its size in big blinds alone, with the sign
 * of AmountWon choosing which check applies.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BitPotPolicyByPotSize : IBigPotPolicy
    {
        public bool IsBigWin(ReportHandData reportHandData)
        {
            if (reportHandData.AmountWon > 0)
            {
                return IsBigPot(reportHandData);
            }

            return false;
        }

        public bool IsBigLoss(ReportHandData reportHandData)
        {
            if (reportHandData.AmountWon < 0)
            {
                return IsBigPot(reportHandData);
            }

            return false;
        }

        private bool IsBigPot(ReportHandData reportHandData)
        {
            double absAmountWonInBb = System.Math.Abs(reportHandData.AmountWonInBb);
            // Limit hands count as big above 5 big blinds and others above 20, so an 8 bb loss is
            // big only in a limit game.
            if (reportHandData.IsLimit)
            {
                return absAmountWonInBb > 5;
            }

            return absAmountWonInBb > 20;
        }
    }
}
