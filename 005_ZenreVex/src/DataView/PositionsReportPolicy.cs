/*
 * Groups a hand's position for reports, folding some positions into UTG or MP and returning the
 * rest unchanged.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Policy for grouping by Positions
    /// </summary>
    public class PositionsReportPolicy : IReportGroupPolicy
    {
        private const Positions UtgGroupPositions = (Positions)896;
        private const Positions MpGroupPositions = (Positions)112;

        public object GetGroup(ReportHandData data)
        {
            // With six or fewer starting players, MP1 becomes UTG and MP2 becomes MP before the
            // masks are checked.
            if (data.InitialPlayersCount <= 6)
            {
                if (data.Position == Positions.MP1)
                    return Positions.UTG;
                if (data.Position == Positions.MP2)
                    return Positions.MP;
            }

            // Any shared flag bit counts, and UTG is tested first.
            if ((data.Position & UtgGroupPositions) > 0)
            {
                return Positions.UTG;
            }

            if ((data.Position & MpGroupPositions) > 0)
            {
                return Positions.MP;
            }

            return data.Position;
        }
    }
}
