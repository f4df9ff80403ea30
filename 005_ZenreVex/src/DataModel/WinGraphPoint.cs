/*
 * Holds cumulative win-graph totals at a date, both in money and in big blinds, along with hands
 * and time played. Subtracting one point from another gives a WinGraphVector of differences, and
 * Add moves a point forward by a vector or by another point. The methods do not all copy the same
 * fields, so a value can silently stay zero when it passes through one of them. AverageTablesCount
 * is never set or changed by any method shown here.
 */
using ProtoBuf;
using System;

namespace ZenreVex.DataModel
{
    public class WinGraphPoint
    {
        [ProtoMember(1)]
        public DateTime Date;
        [ProtoMember(2)]
        public int HandsCount;
        [ProtoMember(3)]
        public double AmountWon;
        [ProtoMember(4)]
        public double AmountWonAtSD;
        [ProtoMember(5)]
        public double AmountWonWithoutSD;
        [ProtoMember(6)]
        public double AllinEV;
        [ProtoMember(7)]
        public double AmountWonInBB;
        [ProtoMember(8)]
        public double AmountWonAtSDInBB;
        [ProtoMember(9)]
        public double AmountWonWithoutSDInBB;
        [ProtoMember(10)]
        public double AllinEVInBB;
        [ProtoMember(11)]
        public double AverageTablesCount;
        [ProtoMember(12)]
        public TimeSpan TimePlayed;

        /// <summary>
        /// Copies only the money amounts, HandsCount and TimePlayed from the vector. The BB fields
        /// stay 0, and the vector's Period is ignored because the date is passed in directly.
        /// </summary>
        public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
        {
            return new WinGraphPoint()
            {
                Date = date,
                HandsCount = vector.HandsCount,
                AmountWon = vector.AmountWon,
                AmountWonAtSD = vector.AmountWonAtSD,
                AmountWonWithoutSD = vector.AmountWonWithoutSD,
                AllinEV = vector.AllinEV,
                TimePlayed = vector.TimePlayed
            };
        }

        /// <summary>
        /// The result is point1 minus point2, field by field, so the order of the operands matters.
        /// For example, a point on day 10 with 500 hands minus a point on day 3 with 200 hands
        /// gives a Period of 7 days and a HandsCount of 300. The Period is negative if point1 has
        /// the earlier date.
        /// </summary>
        public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
        {
            WinGraphVector vector = new WinGraphVector();
            vector.Period = point1.Date - point2.Date;
            vector.HandsCount = point1.HandsCount - point2.HandsCount;
            vector.AmountWon = point1.AmountWon - point2.AmountWon;
            vector.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
            vector.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
            vector.AllinEV = point1.AllinEV - point2.AllinEV;
            vector.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
            vector.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
            vector.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
            vector.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;
            vector.TimePlayed = point1.TimePlayed - point2.TimePlayed;
            return vector;
        }

        /// <summary>
        /// Changes this point in place and returns it. Only the money amounts, HandsCount and
        /// TimePlayed are added, so the BB fields do not change.
        /// </summary>
        public WinGraphPoint Add(WinGraphVector vector)
        {
            HandsCount += vector.HandsCount;
            AmountWon += vector.AmountWon;
            AllinEV += vector.AllinEV;
            AmountWonAtSD += vector.AmountWonAtSD;
            AmountWonWithoutSD += vector.AmountWonWithoutSD;
            TimePlayed += vector.TimePlayed;
            return this;
        }

        /// <summary>
        /// Adds every total, including the BB fields, but leaves Date unchanged. The result keeps
        /// this point's date.
        /// </summary>
        public WinGraphPoint Add(WinGraphPoint point)
        {
            HandsCount += point.HandsCount;
            AmountWon += point.AmountWon;
            AllinEV += point.AllinEV;
            AmountWonAtSD += point.AmountWonAtSD;
            AmountWonWithoutSD += point.AmountWonWithoutSD;
            AllinEVInBB += point.AllinEVInBB;
            AmountWonInBB += point.AmountWonInBB;
            AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
            AmountWonAtSDInBB += point.AmountWonAtSDInBB;
            TimePlayed += point.TimePlayed;
            return this;
        }

        /// <summary>
        /// Copies every total into a new vector. Period is left at its default value, because a
        /// single point has no interval.
        /// </summary>
        public WinGraphVector ToVector()
        {
            WinGraphVector vector = new WinGraphVector();
            vector.AmountWon = AmountWon;
            vector.AllinEV = AllinEV;
            vector.AmountWonAtSD = AmountWonAtSD;
            vector.AmountWonWithoutSD = AmountWonWithoutSD;
            vector.AllinEVInBB = AllinEVInBB;
            vector.AmountWonInBB = AmountWonInBB;
            vector.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
            vector.AmountWonAtSDInBB = AmountWonAtSDInBB;
            vector.TimePlayed = TimePlayed;
            vector.HandsCount = HandsCount;
            return vector;
        }
    }
}
