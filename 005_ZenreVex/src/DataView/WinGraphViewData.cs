/*
 * Plain data holders for drawing winnings graphs: grid lines, points, amount range and item counts
 * for hand-based and tournament-based graphs, plus the set of lines a winnings graph can draw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.DataModel;
using Common;

namespace ZenreVex.DataView
{
    public class WinGraphViewData
    {
        public List<GraphGridLineData> VerticalGridLines;
        public List<GraphGridLineData> HorizontalGridLines;
        public List<WinGraphPoint> WinGraphPoints;
        public Range AmountRange;
        public int HandsCount;
    }
    
    //temporary structure, for calculation graph points. won amount already in bb
    public struct WinGraphPoint
    {
        /// <summary>
        /// Horizontal position, scaled by its own factor in Scale, separate from the amounts.
        /// </summary>
        public double X;
        public double AmountWon;
        public double AmountWonAtSd;
        public double AmountWonWithoutSd;
        public double AllinEv;
        /// <summary>
        /// Returns a new point with X multiplied by mX and all four amounts by mY, leaving this one
        /// unchanged; for example, X=10 and AmountWon=4 scaled by (2, 0.5) give X=20 and
        /// AmountWon=2.
        /// </summary>
        public WinGraphPoint Scale(double mX, double mY)
        {
            return new WinGraphPoint
            {
                X = X*mX,
                AmountWon = AmountWon*mY,
                AmountWonAtSd = AmountWonAtSd*mY,
                AmountWonWithoutSd = AmountWonWithoutSd*mY,
                AllinEv = AllinEv*mY,
            };
        }
    }

    public class TournamentWinningsGraphViewData
    {
        public List<GraphGridLineData> VerticalGridLines;
        public List<GraphGridLineData> HorizontalGridLines;
        public List<Point> Points;
        public Range AmountRange;
        public int TournamensCount;
    }

    public class WinningsGraphLinesData
    {
        public WinningsGraphLinesData()
        {
        }
        public GraphLineData AmountWonData;
        public GraphLineData AmountWonWithoutSDData;
        public GraphLineData AmountWonAtSDData;
        public GraphLineData AllinEvData;

        /// <summary>
        /// Extra line for winnings that include rakeback, held next to the four lines that match
        /// the WinGraphPoint amounts.
        /// </summary>
        public GraphLineData AmountWonAndRakebackData;
    }
}
