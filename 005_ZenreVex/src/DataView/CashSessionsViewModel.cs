/*
 * Builds the cash-game session list for the report date range and keeps it current while hands are
 * auto-imported. GetSessions groups the report's cash hands into sessions through SessionsHelper,
 * wraps each one in a view model and sorts them newest first. Imported hands arrive through the
 * event aggregator and are handled on a worker thread. Each hand joins the session it overlaps or
 * starts a new one, and the summary totals are updated. Both paths lock LockObject, so an import
 * cannot change Sessions while the list is being rebuilt.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ZenreVex.Database;
using ZenreVex.Poker;
using ZenreVex.Import;
using Gurock.SmartInspect;

namespace ZenreVex.DataView
{
	public class CashSessionsViewModel : SessionsViewModel<CashSessionViewModel, SessionsSummary>
	{
		/// <summary>
		/// Passed to every session view model, and used to find which tracked player sat in an
		/// imported hand.
		/// </summary>
		public IPlayersProvider Players;
        PlayersBaseStatsRepository _repository;

        /// <summary>
        /// Hands imported while the list is shown are added to their session as they come.
        /// </summary>
        public CashSessionsViewModel()
        {
            _repository = Workflow.Get<PlayersBaseStatsRepository>();
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandAddedDbGlobalHandler);
        }

        protected override IEnumerable<CashSessionViewModel> GetSessions(PlayerStatisticsData psd, out SessionsSummary summary)
		{
			if (psd == null)
				throw new ArgumentNullException(nameof(psd));

			// LockObject is taken before psd, so the import handler, which takes only LockObject,
			// can never hold these two locks in the opposite order.
			lock (LockObject)
			{
				lock (psd)
				{
					// With no cash data, the list is empty and there is no summary to show.
					if (psd.ReportData?.CashDatas == null)
					{
						summary = null;
						return new List<CashSessionViewModel>();
					}

					// A null ReportDateRange keeps every hand. Negating the start ticks turns the
					// ascending sort into newest first.
					return SessionsHelper.GetSessions(psd.ReportData.CashDatas
														.Where(a => ReportDateRange == null || ReportDateRange.Hits(a.Date)),
													  out summary)
											.Select(x => CreateSessionViewModel(x))
											.ToList()
											.SortBy(a => -a.DateStarts.Ticks);
				}
			}
		}

        protected override async void SelectedSessionChangedHandler(CashSessionViewModel selectedSession)
        {
            if (selectedSession?.Graph == null)
                return;

            await selectedSession.Graph.LoadAsync();

            // If no tab is selected, the first tab is selected so the hands panel shows something.
            if (selectedSession.Hands.Tabs.All(x => !x.IsSelected))
                selectedSession.Hands.Tabs.First().IsSelected = true;

            // The flag is set by the import handler when hands were added to this session after it
            // was built.
            if (selectedSession.IsRefreshRequired)
                selectedSession.RefreshCommand.Execute(null);
        }

        public void HandAutoImportedGlobalHandler(Hand hand)
        {
            LogSessions.AutoImport.EnterMethod("CashSessionsViewModel.HandAutoImportedGlobalHandler");

            // Waits for any running load, so the hand is matched against the finished session
            // list.
            WaitWhileLoading();

            lock (LockObject)
            {
                if (hand.IsTourney || (ReportDateRange != null && !ReportDateRange.Hits(hand.DatePlayed)))
                {
                    LogSessions.AutoImport.LeaveMethod("CashSessionsViewModel.HandAutoImportedGlobalHandler");
                    return;
                }

                try
                {
                    // Picks the first tracked player found in the hand. With no match, the result
                    // is the default value and the hand is ignored.
                    var player = Players.GetPlayers().FirstOrDefault(x => hand.FindPlayer(x.Nickname) != null);
                    if (!player.Equals(default(NicknameRoom)))
                    {
                        var ses = Sessions.FirstOrDefault(x => x.CashSession != null && x.CashSession.OverlapsHand(hand));
                        if (ses == null)
                        {
                            // A new session is added through the dispatcher at background
                            // priority.
                            DispatcherHelper.Invoke(() =>
                            {
                                Sessions.Add(CreateSessionViewModel(new CashSession(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase, _repository))));
                            }, System.Windows.Threading.DispatcherPriority.Background);
                        }
                        else if (ses.CashSession != null)
                        {
                            // Adds only the growth to the total. For example, a session of 60
                            // minutes that becomes 70 minutes adds 10 minutes.
                            var before = ses.CashSession.Length;
                            ses.CashSession.Add(hand, player);

                            if (!ses.IsRefreshRequired)
                                ses.IsRefreshRequired = true;

                            if (Summary != null)
                                Summary.TotalLength += ses.CashSession.Length - before;
                        }

                        // Winnings are recorded for every matched hand, whether it started a new
                        // session or joined an existing one.
                        if (Summary != null)
                            Summary.WinningsData.Add(ReportHandData.FromHand(hand, hand.FindPlayer(player.Nickname), hand.IdInDatabase, _repository));
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged as warnings and not rethrown, so LeaveMethod below still
                    // runs.
                    LogSessions.AutoImport.LogExceptionUnique("in CashSessiosViewModel.HandAutoImportedGlobalHandler", e, null, Level.Warning);
                }
            }

            LogSessions.AutoImport.LeaveMethod("CashSessionsViewModel.HandAutoImportedGlobalHandler");
        }

        private void HandAddedDbGlobalHandler(Hand a)
        {
            // Runs the handler on the thread pool so the event publisher does not wait for the
            // lock and the loading to finish.
            Task.Run(() => HandAutoImportedGlobalHandler(a));
        }

        private CashSessionViewModel CreateSessionViewModel(CashSession cashSession)
        {
            var viewModel = new CashSessionViewModel(cashSession, Players);
            // Any change inside a session makes the summary refresh.
            viewModel.CashSessionChanged += cashSession_CashSessionChanged;
            return viewModel;
        }

        private void cashSession_CashSessionChanged(CashSessionViewModel a)
        {
            // Ignores events from sessions that are no longer in the list.
            if (Sessions.Contains(a))
                Summary = Summary; //refresh summary outside
        }
    }
}
