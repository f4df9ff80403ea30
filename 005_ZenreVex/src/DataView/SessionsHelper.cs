using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Config;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public static class SessionsHelper
    {
        /// <summary>
        /// Longest break between two hands of one session: the configured maximum break during a
        /// session, in minutes.
        /// </summary>
        public static TimeSpan MaxInactiveIntervalInSession => TimeSpan.FromMinutes(ConfigStatsBuilding.I.MaxBreakDuringSessionMin);

        /// <summary>
        /// Splits hands into sessions: a hand played more than MaxInactiveIntervalInSession after
        /// the previous one starts a new session. Hands are taken in date order, and the same hand
        /// id is counted once. Sessions come back oldest first.
        /// </summary>
        public static List<CashSession> GetSessions(IEnumerable<ReportHandData> reportHandDatas, out SessionsSummary summary)
        {
            var gap = MaxInactiveIntervalInSession;
            var sessions = new List<CashSession>();
            var usedHandIds = new HashSet<long>();
            CashSession current = null;
            WinningsData totals = null;

            foreach (var handData in reportHandDatas.OrderBy(x => x.Date))
            {
                if (!usedHandIds.Add(handData.HandId))
                    continue;

                if (totals == null)
                    totals = new WinningsData(handData.IsTourney, ConfigCurrencies.I.MainCurrency);
                totals.Add(handData);

                if (current == null || handData.Date - current.DateEnds > gap)
                {
                    current = new CashSession(handData);
                    sessions.Add(current);
                }
                else
                {
                    current.Add(handData);
                }
            }

            summary = new SessionsSummary
            {
                SessionsCount = sessions.Count,
                TotalLength = new TimeSpan(sessions.Sum(x => x.Length.Ticks)),
                WinningsData = totals ?? new WinningsData(false, ConfigCurrencies.I.MainCurrency)
            };

            return sessions;
        }
    }
}
