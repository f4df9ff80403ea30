using ZenreVex.Common;

namespace ZenreVex.ParseAndProcess
{
    public static class RakeHelper
    {
        /// <summary>
        /// Usual share of the pot that the room takes.
        /// </summary>
        private const double RakeShare = 0.05;

        /// <summary>
        /// Estimated rake taken from the chips put in on one street: 5% of them, and never more
        /// than 5% of the whole pot. For example 10 added to a pot of 30 gives 0.5.
        /// </summary>
        public static double GetRakeApprox(double totalPot, double potAddedOnStreet)
        {
            if (potAddedOnStreet <= 0 || totalPot <= 0)
                return 0;

            return System.Math.Min(potAddedOnStreet * RakeShare, totalPot * RakeShare).RoundDeviation();
        }
    }
}
