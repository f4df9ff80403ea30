using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using ZenreVex.Telemetry;

using Npgsql;

namespace ZenreVex.Database
{
	/// <summary>
	/// Class that provides fast access to data about all players from DB.
	/// </summary>
	public class PlayersRepository
	{
		private class PrizesInfo
		{
			public double Prizes { get; set; }
			
			public double Bounties { get; set; }
			
			public double BuyIns { get; set; }
			
			public Currencies Currency { get; set; }
		}

		#region Properties

		/// <summary>
		/// Events is fired when player data was changed.
		/// </summary>
		public event Action<PlayerHandsData> PlayerUpdated;

		public bool IsLoaded;

		/// <summary>
		/// The repository registered in the workflow.
		/// </summary>
		public static PlayersRepository Instance => Workflow.Get<PlayersRepository>();

		/// <summary>
		/// Number of hands played in tourneys by all players.
		/// </summary>
		public int TourneyHandsCount;

		public int CashHandsCount;

		public bool CashHandsMoreThanTournaments => CashHandsCount >= TourneyHandsCount;

		/// <summary>
		/// Number of players in cache.
		/// </summary>
		public int PlayersCount => _players.Values.Count;

		#endregion

		#region Methods

		public PlayersRepository()
		{
			Players = new List<PlayerHandsData>();
			_players = new Dictionary<NicknameRoom, PlayerHandsData>();
			_fulfilledSummaries = new HashSet<long>();
			_tournamentPrizes = new Dictionary<long, Dictionary<string, PrizesInfo>>();
			_psdCache = Workflow.Get<ProcessedSummariesProvider>();

			Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnStatisticsCleared);
			Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe(OnDbReloaded);
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(Process);
			Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(Process);
		}

		/// <summary>
		/// Read info about all players from DB and store it in cache.
		/// </summary>
		public void Load()
		{
			Reload();
			// The flag is set before telemetry runs, so WaitUntilLoaded returns as soon as the
			// cache has been filled.
			IsLoaded = true;
// TELEMETRY: Player activity was measured
			var first3ActivePlayers = GetMostActivePlayers(3).ToList();
			// With no players loaded no metrics are sent. When fewer than three players exist, the
			// missing places are reported as 0.
			if (first3ActivePlayers.Count == 0)
			{
				return;
			}
			
			Telemetric.Main?.TrackMetric(TeleMetrics.FirstActivePlayerHandsCount, first3ActivePlayers[0].HandsCount);
			Telemetric.Main?.TrackMetric(TeleMetrics.SecondActivePlayerHandsCount, 
				first3ActivePlayers.Count > 1 ? first3ActivePlayers[1].HandsCount : 0);
			Telemetric.Main?.TrackMetric(TeleMetrics.ThirdActivePlayerHandsCount,
				first3ActivePlayers.Count > 2 ? first3ActivePlayers[2].HandsCount : 0);
		}

		private void OnDbReloaded(object obj)
		{
			Reload();
		}

		/// <summary>
		/// Read info about all players from DB and store it in cache.
		/// </summary>
		/// <returns>Count of loaded players.</returns>
		public int Reload()
		{
			lock (_sync)
			{
				// Both the list and the dictionary are cleared and rebuilt together so they always
				// hold the same player objects.
				Players.Clear();
				_players.Clear();
				_fulfilledSummaries.Clear();
				_tournamentPrizes.Clear();
				TourneyHandsCount = 0;
				CashHandsCount = 0;
				
				var players = QueryExtensions.ExecuteQuery<PlayerHandsData>(
					"select room_id, nickname, winnings_summary from player_pdi",
					dr => new PlayerHandsData()
					{
						Player = NicknameRoomExtensions.ToNicknameRoom(dr[1].ToString(), (Rooms) (dr[0].ToInt())),
						WinningsSummary = ProtoHelper.Deserialize<PlayerWinningsSummary>((byte[]) dr[2])
					});

				foreach (var player in players)
				{
					PlayerHandsData phd;
					// A player can appear in more than one row, so later rows are merged into the
					// first object for that player rather than added again.
					if (!_players.TryGetValue(player.Player, out phd))
					{
						_players.Add(player.Player, player);
					}
					else
					{
						phd.Add(player);
					}

					TourneyHandsCount += player.WinningsSummary.TournamentsWinData.HandsCount;
					CashHandsCount += player.WinningsSummary.CashWinData.HandsCount;
				}

				// The list is rebuilt from the dictionary values, so each player appears in it
				// once.
				Players = _players.Values.ToList();
				
				// The reload event is published while the lock is still held, so handlers see a
				// fully rebuilt cache.
				Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(this);

				return Players.Count;
			}
		}

		/// <summary>
		/// Get most active players.
		/// </summary>
		/// <param name="count">Max players number.</param>
		/// <returns>List with most active players.</returns>
		public IEnumerable<PlayerHandsData> GetMostActivePlayers(int count)
		{
			lock (_sync)
			{
				// Sorts the shared list in place under the lock, and copies the first players
				// before the lock is released, so later changes to the list don't reach callers.
				Players.SortBy(x => -x.HandsCount);
				return Players.Take(count).ToList();
			}
		}

		public PlayerHandsData GetPlayer(NicknameRoom player)
		{
			lock (_sync)
			{
				return _players.GetValue(player);
			}
		}

		/// <summary>
		/// Gets the most active player.
		/// </summary>
		/// <returns>Most active player</returns>
		public PlayerHandsData GetMostActivePlayer()
		{
			lock (_sync)
			{
				return Players.WithMaxValue(x => x.HandsCount);
			}
		}

		/// <summary>
		/// Return most active player from collection
		/// </summary>
		/// <param name="players">Player collection.</param>
		/// <returns>Most active player from roomPlayers</returns>
		public NicknameRoom GetMostActivePlayer(IEnumerable<NicknameRoom> players)
		{
			return players.WithMaxValue(CalcPlayerHandsCount);
		}

		/// <summary>
		/// Get all players records from db.
		/// </summary>
		/// <returns>Players.</returns>
		public IEnumerable<PlayerHandsData> GetAllPlayers()
		{
			lock (_sync)
			{
				// The lock is held until enumeration finishes or the enumerator is disposed, so
				// callers should not hold it open.
				foreach (var phd in Players)
				{
					yield return phd;
				}
			}
		}

		/// <summary>
		/// Returns count of players that are in the repository.
		/// </summary>
		/// <returns>Players count.</returns>
		public int GetPlayersCount()
		{
			lock (_sync)
			{
				return Players.Count;
			}
		}

		/// <summary>
		/// Processes the hand for update players statistics.
		/// </summary>
		/// <param name="hand">The hand.</param>
		private void Process(Hand hand)
		{
			lock (_sync)
			{
				foreach (PlayerInHand pih in hand.Players)
				{
					NicknameRoom nr = pih.Nickname.ToNicknameRoom(hand.Room);
					PlayerHandsData phd = _players.GetValue(nr);

					PlayerWinningsSummary handPws = PlayerWinningsSummary.FromPlayerInHand(pih, hand);

					// A new player is added to both the list and the dictionary so that the two
					// stay in step.
					if (phd == null)
					{
						phd = new PlayerHandsData()
						{
							Player = nr,
							WinningsSummary = handPws
						};
						Players.Add(phd);
						_players.Add(nr, phd);
					}
					else
					{
						var inSummary = hand.IsTourney &&
						                hand.TournamentInfo != null &&
						                (_fulfilledSummaries.Contains(hand.TournamentInfo.TournamentId) ||
						                 _psdCache.IsSummaryBuilt(hand.TournamentInfo.TournamentId));

						if (!inSummary)
						{
							phd.Add(new PlayerHandsData() { Player = nr, WinningsSummary = handPws });						
						}
						else
						{
							phd.WinningsSummary.TournamentsWinData.HandsCount++;
							
							if (pih.TournamentInfo.Bounty > 0)
							{
								phd.WinningsSummary.TournamentsWinData.AddBounty(
									pih.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
							}
						}
					}

					PlayerUpdated?.Invoke(phd);

					if (!hand.IsTourney || hand.TournamentInfo == null)
					{
						continue;
					}

					// remember prizes info taken from the hand
					if (handPws.TournamentsWinData.Prizes > 0 || 
					    handPws.TournamentsWinData.BuyIns > 0 || 
					    handPws.TournamentsWinData.Bounties > 0)
					{
						_tournamentPrizes.GetOrCreate(hand.TournamentInfo.TournamentId)
						.AddOrSet(nr.Nickname, new PrizesInfo()
						{
							Prizes = handPws.TournamentsWinData.Prizes, 
							Bounties = handPws.TournamentsWinData.Bounties, 
							BuyIns = handPws.TournamentsWinData.BuyIns,
							Currency = handPws.TournamentsWinData.Currency,
						});
					}
				}

				// The global counters go up once per hand, not once per player in it.
				if (hand.IsTourney)
				{
					TourneyHandsCount++;
				}
				else
				{
					CashHandsCount++;
				} 
			}
		}

		/// <summary>
		/// Processes the tournament summary, which is tried to link to a certain nickname
		/// </summary>
		/// <param name="summary">The tournament summary.</param>
		private void Process(TournamentSummaryParseData summary)
		{
			if (summary == null)
			{
				throw new ArgumentNullException(nameof(summary));
			}

			// A summary without player data is ignored without any error.
			if (summary.PlayerDatas == null)
			{
				return;
			}
			
			lock (_sync)
			{
				// Prizes gathered from this tournament's hands, keyed by nickname; they are
				// reversed below so that the summary's values do not add on top of them.
				var tournamentPrizes = _tournamentPrizes.GetValue(summary.TournamentId);
				
				foreach (var playerDatum in summary.PlayerDatas)
				{
					var nr = playerDatum.Nickname.ToNicknameRoom(summary.Room);

					var ohd = _players.GetValue(nr);
					var nhd = new PlayerHandsData
					{
						Player = nr,
						WinningsSummary = PlayerWinningsSummary.FromTournamentSummary(playerDatum, summary)
					};

					if (ohd == null)
					{
						_players.Add(nr, ohd = nhd);
						Players.Add(ohd);
					}
					else
					{
						ohd.Add(nhd);
					}

					var stats = Workflow.Get<PsdCache>().FindItem(nr);

					// link with statistics and use strongest values
					if (stats != null)
					{
						// Statistics found for the player replace the whole tournament block with
						// a copy, so the combined totals from hands and summary are overwritten
						// rather than merged.
						ohd.WinningsSummary.TournamentsWinData = stats.WinnningsSummary.TournamentsWinData.Clone();
					}
					else if (tournamentPrizes != null)
					{
						var ti = tournamentPrizes.GetValue(nr.Nickname);

						if (ti != null)
						{
							var currency = ti.Currency;
							var targetCurrency = nhd.WinningsSummary.TournamentsWinData.Currency;
							// Reverses what the hands contributed, converted into the summary's
							// currency. Example: prizes 50 with bounties 20 roll back 30 in
							// prizes, since bounties are left in place.
							ohd.WinningsSummary.TournamentsWinData.RollbackTournament(
								(ti.Prizes - ti.Bounties).ConvertCurrencies(currency, targetCurrency), 
								ti.BuyIns.ConvertCurrencies(currency, targetCurrency), 0);
						}
					}
					
					PlayerUpdated?.Invoke(ohd);
					// The tournament is marked as summarised, so later hands from it only add hand
					// counts and bounties. The set ignores the repeat add made for each player.
					_fulfilledSummaries.Add(summary.TournamentId);
				}
			}
		}

		/// <summary>
		/// Determines whether repository contains player with nickname in specific room.
		/// </summary>
		/// <param name="player">Player to check.</param>
		/// <returns>True if player is in repository, otherwise false.</returns>
		public bool ContainsPlayer(NicknameRoom player)
		{
			lock (_sync)
			{
				return _players.ContainsKey(player);
			}
		}

		/// <summary>
		///     Stops execution until repository was loaded
		/// </summary>
		public void WaitUntilLoaded()
		{
			// Polls every 10 ms until Load has finished and never times out.
			while (!IsLoaded)
			{
				Thread.Sleep(10);
			}
		}

		private void OnStatisticsCleared()
		{
			LogSessions.Main.EnterMethod("PlayersRepository.OnStatisticsCleared");
			lock (_sync)
			{
				// Unlike Reload, the hand counters are left as they are.
				Players.Clear();
				_players.Clear();
				_fulfilledSummaries.Clear();
				_tournamentPrizes.Clear();
			}
			LogSessions.Main.LeaveMethod("PlayersRepository.OnStatisticsCleared");
		}
		#endregion

		#region Helpers

		private void OnStatisticsCleared(object obj)
		{
			OnStatisticsCleared();
		}

		private IComparable CalcPlayerHandsCount(NicknameRoom a)
		{
			// Players who are not cached count as 0 hands.
			return GetPlayer(a)?.HandsCount ?? 0;
		}

		#endregion
		
		#region Fields
		
		private List<PlayerHandsData> Players;
		private readonly Dictionary<NicknameRoom, PlayerHandsData> _players;
		private readonly HashSet<long> _fulfilledSummaries;
		private readonly Dictionary<long, Dictionary<string, PrizesInfo>> _tournamentPrizes;
		
		private readonly ProcessedSummariesProvider _psdCache;
		private readonly object _sync = new object();

		#endregion
	}
}
