/*
 * Decides whether a tournament hand is a big win or a big loss: the sign of AmountWon picks which
 * question applies, and IsBigPot then judges the hand's size in big blinds or as a share of the
 * starting stack.
 */
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class BigPotPolicyTournaments : IBigPotPolicy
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
            // A hand counts as big when it is over 20 big blinds either way, or over 30% of the
            // initial stack; e.g. losing 3000 of a 9000 stack gives -0.33.
            var b = System.Math.Abs(reportHandData.AmountWonInBb);
            if (b > 20)
                return true;
            if (((double)reportHandData.AmountWon / (double)reportHandData.InitialStackSize) > 0.3)
                return true;
            return ((double)reportHandData.AmountWon / (double)reportHandData.InitialStackSize) < -0.3;
        }
    }
}
