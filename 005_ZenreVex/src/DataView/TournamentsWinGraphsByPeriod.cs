/*
 * Tab control that shows tournament win graphs for up to four periods: all time, and the last 182,
 * 92 and 31 days. The constructor sorts tournament summaries and tournament hands into period
 * lists by their age against the current clock. It then adds one tab for each period that has at
 * least one tournament. Each tab pairs that period's tournaments with its hands in a view model,
 * wrapped in a loading control. The periods are nested, so each shorter list is a subset of the
 * longer ones. The lists are filled once and never refreshed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Common;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;

using ObteTia;

using TabItem = System.Windows.Controls.TabItem;

namespace ZenreVex.DataView
{
    public class TournamentsWinGraphsByPeriod : MaterialTabControl
    {
        private readonly PlayerReportData _playerReportData;
        /// <summary>
        /// Tournament lists by period, filled in PrepareTournamentGroups; the hand lists below use
        /// the same day limits.
        /// </summary>
        private List<PlayerTournamentSummary> lastThreeMonthTournaments;
        private List<PlayerTournamentSummary> lastMonthTournaments;
        private List<PlayerTournamentSummary> allTimeTournaments;
        private List<PlayerTournamentSummary> lastSixMonthTournaments;
        /// <summary>
        /// The style is looked up in the application resources only when PrepareTabs first reads
        /// it.
        /// </summary>
        private readonly System.Lazy<Style> ManualPopupStyle;

        private List<ReportHandData> lastThreeMonthHands;
        private List<ReportHandData> lastMonthHands;
        private List<ReportHandData> allTimeHands;
        private List<ReportHandData> lastSixMonthHands;

        /// <summary>
        /// One tournament results tab per period with tournaments: all time, six months, three
        /// months and the last month.
        /// </summary>
        public TournamentsWinGraphsByPeriod(PlayerTournamentSummaries playerTournamentSummaries, PlayerReportData playerReportData)
        {
            _playerReportData = playerReportData;
            ManualPopupStyle = new System.Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

            allTimeTournaments = new List<PlayerTournamentSummary>();
            lastSixMonthTournaments = new List<PlayerTournamentSummary>();
            lastThreeMonthTournaments = new List<PlayerTournamentSummary>();
            lastMonthTournaments = new List<PlayerTournamentSummary>();
            allTimeHands = new List<ReportHandData>();
            lastSixMonthHands = new List<ReportHandData>();
            lastThreeMonthHands = new List<ReportHandData>();
            lastMonthHands = new List<ReportHandData>();

            // Groups must be filled before the tabs are built, because PrepareTabs adds tabs only
            // for tournament lists that are not empty.
            PrepareTournamentGroups(playerTournamentSummaries);
            PrepareTabs();
        }

        private void PrepareTournamentGroups(PlayerTournamentSummaries playerTournamentSummaries)
        {
            foreach (var playerTournamentSummary in playerTournamentSummaries.GetAllSummariesSorted())
            {
                // Age is in fractional days from now; e.g. a tournament 40.5 days old goes into
                // all time, six months and three months, but not the last month. A future date
                // gives a negative age and lands in every period.
                TimeSpan timeSpan = DateTime.Now - playerTournamentSummary.DateStart;

                double lastDate = timeSpan.TotalDays;

                allTimeTournaments.Add(playerTournamentSummary);

                // Each continue stops at the first limit the item fails, since an item too old for
                // a longer period cannot fit a shorter one.
                if (lastDate < 182)
                {
                    lastSixMonthTournaments.Add(playerTournamentSummary);

                    if (lastDate < 92)
                        lastThreeMonthTournaments.Add(playerTournamentSummary);
                    else
                        continue;
                }
                else
                    continue;


                // Only items younger than 92 days reach this check.
                if (lastDate < 31)
                {
                    lastMonthTournaments.Add(playerTournamentSummary);
                }
            }


            // Hands go through the same day limits, keyed on each hand's own date, so a period's
            // hands do not depend on which tournaments fell into that period.
            foreach (ReportHandData handData in _playerReportData.TourneysDatas)
            {
                TimeSpan timeSpan = DateTime.Now - handData.Date;

                double lastDate = timeSpan.TotalDays;

                allTimeHands.Add(handData);

                if (lastDate < 182)
                {
                    lastSixMonthHands.Add(handData);

                    if (lastDate < 92)
                        lastThreeMonthHands.Add(handData);
                    else
                        continue;
                }
                else
                    continue;

                if (lastDate < 31)
                {
                    lastMonthHands.Add(handData);
                }
            }
        }

        private void PrepareTabs()
        {
            Background = "#2c2c2c".ToBrush();

            Style = ManualPopupStyle.Value;

            MinWidth = 800;
            MinHeight = 600;

            // A period with no tournaments gets no tab even if it has hands. Tabs are added in the
            // order all time, six months, three months and last month.
            if (allTimeTournaments.Count > 0)
            {
                TournamentsWinGraphViewModel tournamentsWinGraphViewModel =
                    new TournamentsWinGraphViewModel(allTimeTournaments, allTimeHands, ConfigCurrencies.I.MainCurrency);

                // The same view model is both the graph view's DataContext and the loading
                // control's IRequireLoad.
                Items.Add(new TabItem { Header = Properties.Common.AllTime, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = tournamentsWinGraphViewModel }, IRequireLoad = tournamentsWinGraphViewModel }.WithMargin(20, 20, 20, 20) });
            }

            if (lastSixMonthTournaments.Count > 0)
            {
                TournamentsWinGraphViewModel tournamentsWinGraphViewModel =
                    new TournamentsWinGraphViewModel(lastSixMonthTournaments, lastSixMonthHands, ConfigCurrencies.I.MainCurrency);

                Items.Add(new TabItem { Header = Properties.Common.SixMonths, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = tournamentsWinGraphViewModel }, IRequireLoad = tournamentsWinGraphViewModel }.WithMargin(20, 20, 20, 20) });
            }

            if (lastThreeMonthTournaments.Count > 0)
            {
                TournamentsWinGraphViewModel tournamentsWinGraphViewModel =
                    new TournamentsWinGraphViewModel(lastThreeMonthTournaments, lastThreeMonthHands, ConfigCurrencies.I.MainCurrency);

                Items.Add(new TabItem { Header = Properties.Common.ThreeMonths, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = tournamentsWinGraphViewModel }, IRequireLoad = tournamentsWinGraphViewModel }.WithMargin(20, 20, 20, 20) });
            }

            if (lastMonthTournaments.Count > 0)
            {
                TournamentsWinGraphViewModel tournamentsWinGraphViewModel =
                    new TournamentsWinGraphViewModel(lastMonthTournaments, lastMonthHands, ConfigCurrencies.I.MainCurrency);

                Items.Add(new TabItem { Header = Properties.Common.LastMonth, Content = new LoadingControl { Content = new TournamentsWinGraphView { DataContext = tournamentsWinGraphViewModel }, IRequireLoad = tournamentsWinGraphViewModel }.WithMargin(20, 20, 20, 20) });
            }
        }
    }
}
