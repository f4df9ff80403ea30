/*
 * Builds a winnings report grouped by how many tables were open when each hand was played. GetRows
 * walks the cash or tournament hand data inside the date range and skips repeated hand ids. For
 * each table mask it keeps the date of that table's latest hand. A table is dropped once the
 * current hand is more than HandsFlowHelper.MaxHandInterval later than that date. The number of
 * remaining tables is the row key, and each hand that passes the active filter is added to its row
 * and to the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using ZenreVex.DataModel;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    public class MultiTableReportViewModel : WinningsReportViewModel
    {
        public MultiTableReportViewModel(bool isTourney, IPlayersProvider players)
            : base(ReportTypes.MultiTable, null, null, isTourney, players, null, null)
        {
        }

        protected override List<WinningsReportRow> GetRows(PlayerReportData playerReportData,
            CancellationToken cancellationToken,
            ReportDateRange dateRange,
            IReportGroupPolicy reportGroupPolicy,
            out WinningsData summary)
        {
            // Maps table mask to the date of its most recent hand; its size after each hand is the
            // count of tables open at once.
            var activeTables = new Dictionary<int, DateTime>();

            summary = new WinningsData(IsTourney, ConfigCurrencies.I.MainCurrency);

            var usedHandIds = new HashSet<long>();

            var rowsDic = new Dictionary<int, WinningsReportRow>();

            var filter = FilterState.ActiveFilter;

            // With no active filter, or one that accepts every hand, the per-hand check is skipped
            // and no ReportFilterHelper is built.
            var filterHit = filter == null || (IsTourney ? filter.HitsAllHands() : filter.ReportHandDataFilter.HitsAllHands());
            var filterHelper = filterHit ? null : new ReportFilterHelper(filter, IsTourney, Psd);
            foreach (var handData in (IsTourney ? playerReportData.TourneysDatas : playerReportData.CashDatas)
                .Where(x => dateRange.Hits(x.Date)))
            {
                // Cancellation returns null rather than a partial list.
                if (cancellationToken.IsCancellationRequested)
                    return null;

                if (usedHandIds.Contains(handData.HandId)) continue; // избавляемся от дубликатов
                usedHandIds.Add(handData.HandId);

                activeTables.AddOrSet(handData.TableNameMask, handData.Date);

                var expiredTables = new List<int>();
                foreach (var activeTable in activeTables)
                {
                    // Expiry is measured from the current hand's date; with a 10-minute interval,
                    // a table last seen at 12:00 is dropped when a hand at 12:11 arrives.
                    if (handData.Date - activeTable.Value > HandsFlowHelper.MaxHandInterval)
                        expiredTables.Add(activeTable.Key);
                }

                // Keys are removed after the loop because a Dictionary cannot be changed while it
                // is being enumerated.
                expiredTables.ForEach(x => activeTables.Remove(x));

                // The count is taken before the filter check, so hands that fail the filter still
                // keep their table open for later hands.
                int tablesCount = activeTables.Count;

                if (filterHit || filterHelper.ProcessReportHandData(handData))
                {
                    WinningsReportRow row;

                    if (rowsDic.TryGetValue(tablesCount, out row))
                    {
                        row.WinningsData.Add(handData);
                        row.ReportHandDatas.Add(handData);
                    }
                    else
                        rowsDic.Add(tablesCount, new WinningsReportRow()
                        {
                            Title = tablesCount,
                            ReportHandDatas = new List<ReportHandData>() {handData},
                            WinningsData = new WinningsData(handData)
                        });
                    summary.Add(handData);
                }
            }

            // Rows are not sorted by table count here.
            return rowsDic.Values.ToList();
        }
    }
}
