/*
 * Splits a player's cash hands into overlapping age windows and builds a tab control with one win
 * graph tab for each window that has hands. The constructor first fills four lists from the report
 * data while holding its lock. AddTabItems then styles the control and wraps each non-empty list
 * in a WinGraphReportViewModel, which serves as both the tab's content and the LoadingControl's
 * load target.
 */
using ObteTia;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class CashGraphsByPeriods : MaterialTabControl
    {
        /// <summary>
        /// The style is looked up only when Value is first read in AddTabItems, so the application
        /// resources must be loaded by then; FindResource throws if the key is missing.
        /// </summary>
        private readonly Lazy<Style> ManualPopupStyle =
            new Lazy<Style>(() => (Style)Application.Current.FindResource("ManualPopupStyle"));

        /// <summary>
        /// Every cash hand, in source order; the three lists below are subsets of this one and hold
        /// the same hand objects.
        /// </summary>
        private List<ReportHandData> allTimesGraphData;
        private List<ReportHandData> onlyLast3MonthsGraphData;
        private List<ReportHandData> onlyLastMonthGraphData;
        /// <summary>
        /// Holds hands under 182 days old and backs the six-month tab.
        /// </summary>
        private List<ReportHandData> onlyLastYearGraphData;

        /// <summary>
        /// One win graph tab per period with cash hands: all time, six months, three months and
        /// the last month.
        /// </summary>
        public CashGraphsByPeriods(PlayerReportData graphData)
        {
            allTimesGraphData = new List<ReportHandData>();
            onlyLast3MonthsGraphData = new List<ReportHandData>();
            onlyLastMonthGraphData = new List<ReportHandData>();
            onlyLastYearGraphData = new List<ReportHandData>();

            // The lists must be filled before AddTabItems checks their counts, or no tab would be
            // added.
            SplitGraphDatasByPeriod(graphData);
            AddTabItems();
        }

        private void SplitGraphDatasByPeriod(PlayerReportData graphData)
        {
            // The report's lock is held while CashDatas is enumerated, so the loop does not run
            // alongside other code holding the same lock.
            lock (graphData.LockObject)
            {
                foreach (ReportHandData graphDatum in graphData.CashDatas)
                {
                    // Age is measured from the current local time at each step; a hand dated 40
                    // days ago has TotalDays 40, so it goes into the all-time, 182-day and 92-day
                    // lists but not the 31-day one.
                    TimeSpan timeSpan = DateTime.Now - graphDatum.Date;
                    double totalDays = timeSpan.TotalDays;

                    allTimesGraphData.Add(graphDatum);

                    // The checks are independent rather than else-if, so the windows nest; a hand
                    // dated in the future has negative days and falls inside all of them.
                    if (totalDays < 182)
                    {
                        onlyLastYearGraphData.Add(graphDatum);
                    }

                    if (totalDays < 92)
                    {
                        onlyLast3MonthsGraphData.Add(graphDatum);
                    }

                    if (totalDays < 31)
                    {
                        onlyLastMonthGraphData.Add(graphDatum);
                    }
                }
            }
        }

        private void AddTabItems()
        {
            Background = "#2c2c2c".ToBrush();
            Style = ManualPopupStyle.Value;
            MinWidth = 800;
            MinHeight = 600;

            // A tab is added only when its list has hands, so with no cash hands the control stays
            // empty; because the windows nest, a missing tab means every later, shorter window is
            // missing too.
            if (allTimesGraphData.Count > 0)
            {
                WinGraphReportViewModel winGraphReportViewModel1 =
                    new WinGraphReportViewModel(allTimesGraphData, false);

                // The same view model instance is the displayed content and the IRequireLoad
                // target, so the graph it loads is the graph shown in this tab.
                Items.Add(new TabItem()
                {
                    Header = Properties.Common.AllTime,
                    Content = new LoadingControl()
                    {
                        Content = new ContentControl()
                        {
                            Content = winGraphReportViewModel1
                        },
                        IRequireLoad = winGraphReportViewModel1
                    }.WithMargin(20, 20, 20, 20)
                });
            }

            if (onlyLastYearGraphData.Count > 0)
            {
                WinGraphReportViewModel winGraphReportViewModel2 =
                    new WinGraphReportViewModel(onlyLastYearGraphData, false);

                Items.Add(new TabItem()
                {
                    Header = Properties.Common.SixMonths,
                    Content = new LoadingControl()
                    {
                        Content = new ContentControl()
                        {
                            Content = winGraphReportViewModel2
                        },
                        IRequireLoad = winGraphReportViewModel2
                    }.WithMargin(20, 20, 20, 20)
                });
            }

            if (onlyLast3MonthsGraphData.Count > 0)
            {
                WinGraphReportViewModel winGraphReportViewModel =
                    new WinGraphReportViewModel(onlyLast3MonthsGraphData, false);

                Items.Add(new TabItem()
                {
                    Header = Properties.Common.ThreeMonths,
                    Content = new LoadingControl()
                    {
                        Content = new ContentControl()
                        {
                            Content = winGraphReportViewModel
                        },
                        IRequireLoad = winGraphReportViewModel
                    }.WithMargin(20, 20, 20, 20)
                });
            }

            if (onlyLastMonthGraphData.Count > 0)
            {
                WinGraphReportViewModel winGraphReportViewModel3 =
                    new WinGraphReportViewModel(onlyLastMonthGraphData, false);

                Items.Add(new TabItem()
                {
                    Header = Properties.Common.LastMonth,
                    Content = new LoadingControl()
                    {
                        Content = new ContentControl()
                        {
                            Content = winGraphReportViewModel3
                        },
                        IRequireLoad = winGraphReportViewModel3
                    }.WithMargin(20, 20, 20, 20)
                });
            }
        }
    }
}
