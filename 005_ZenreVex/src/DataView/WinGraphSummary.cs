using System;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Combine information from winning, speed and volume reports to single report
    /// </summary>
    public class WinGraphSummary
    {
        /// <summary>
        /// Date of first hand
        /// </summary>
        public DateTime DateStarts { get; set; }

        /// <summary>
        /// Date of last hand
        /// </summary>
        public DateTime DateEnds { get; set; }

        /// <summary>
        /// Total time without breaks between ends of hand 
        /// if diff time between hands less then <see cref="HandsFlowHelper"/> limit
        /// </summary>
        public TimeSpan TimePlayed { get; set; }

        /// <summary>
        /// Hands of hero in this report
        /// </summary>
        public int HandsCount { get; set; }

        /// <summary>
        /// Null if can't be calculated due to to small data (like have player only in tournaments)
        /// </summary>
        public int? HandsPerHour { get; set; }

        /// <summary>
        /// Net won money in cash or chips in tournaments
        /// </summary>
        public double NetWon { get; set; }

        /// <summary>
        /// Net won money by EV in cash or chips in tournaments
        /// </summary>
        public double EvNetWon { get; set; }

        /// <summary>
        /// bb/100 won. In chips for tournaments
        /// </summary>
        public double WinRateBb100 { get; set; }

        /// <summary>
        /// How mutch tournaments were played simultaneous average. Null if no tournaments in report
        /// </summary>
        public double? TablesCountAverage { get; set; }

        /// <summary>
        /// Units of money in this summary. Cash or chips in tournaments
        /// </summary>
        public AmountUnits AmountUnits { get; set; }

        /// <summary>
        /// Properties start at their defaults and are filled by callers: dates at
        /// DateTime.MinValue, counts and amounts at zero, HandsPerHour and TablesCountAverage null,
        /// AmountUnits at its enum default.
        /// </summary>
        public WinGraphSummary()
        {
        }
    }
}
