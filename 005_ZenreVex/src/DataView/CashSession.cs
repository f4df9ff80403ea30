using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands played without a break longer than SessionsHelper.MaxInactiveIntervalInSession, in
    /// date order.
    /// </summary>
    public class CashSession
    {
        public CashSession(ReportHandData firstHand)
        {
            ReportHandDatas = new List<ReportHandData>();
            WinningsData = new WinningsData(firstHand.IsTourney, Config.ConfigCurrencies.I.MainCurrency);
            IsTourney = firstHand.IsTourney;
            DateStarts = firstHand.Date;
            DateEnds = firstHand.Date;
            Add(firstHand);
        }

        public bool IsTourney { get; }

        public List<ReportHandData> ReportHandDatas { get; }

        public WinningsData WinningsData { get; }

        public DateTime DateStarts { get; private set; }

        public DateTime DateEnds { get; private set; }

        public TimeSpan Length => DateEnds - DateStarts;

        public int HandsCount => ReportHandDatas.Count;

        /// <summary>
        /// Widens the session to the hand's date and adds its result.
        /// </summary>
        public void Add(ReportHandData reportHandData)
        {
            ReportHandDatas.Add(reportHandData);
            WinningsData.Add(reportHandData);

            if (reportHandData.Date < DateStarts)
                DateStarts = reportHandData.Date;
            if (reportHandData.Date > DateEnds)
                DateEnds = reportHandData.Date;
        }

        /// <summary>
        /// Adds the player's record of a freshly imported hand.
        /// </summary>
        public void Add(Hand hand, NicknameRoom player)
        {
            Add(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase,
                Workflow.Get<PlayersBaseStatsRepository>()));
        }

        /// <summary>
        /// True when the hand was played within the session or no longer than the allowed break
        /// before its start or after its end.
        /// </summary>
        public bool OverlapsHand(Hand hand)
        {
            return OverlapsDate(hand.DatePlayed);
        }

        public bool OverlapsDate(DateTime date)
        {
            var gap = SessionsHelper.MaxInactiveIntervalInSession;
            return date >= DateStarts - gap && date <= DateEnds + gap;
        }
    }
}
