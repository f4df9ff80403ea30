using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Totals over all sessions of a list.
    /// </summary>
    public class SessionsSummary
    {
        public int SessionsCount { get; set; }

        /// <summary>
        /// Sum of the session lengths, so breaks between sessions are not counted.
        /// </summary>
        public TimeSpan TotalLength { get; set; }

        public WinningsData WinningsData { get; set; }
    }
}
