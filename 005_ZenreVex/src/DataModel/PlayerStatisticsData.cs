/*
 * Holds the poker statistics of one player, or of an alias group of players. Per-game-type stat
 * data is keyed by game type id, and per-hero data is keyed by HerosGameTypeDataKey; alongside sit
 * hand totals, winnings and tournament summaries, and optional report data. Readers use the
 * Get...Full methods, which go through the two caches under myLock. The OrCreate and Update
 * methods write into the raw dictionaries, then push the same check data into cached items of game
 * types that the updated type is a subtype of. Hand and amount totals for a game type are summed
 * over that type plus its subtypes as configured in ConfigGameTypes.I.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalsaLia;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.DataModel
{
	/// <summary>
	/// Only the ProtoMember fields travel through the default protobuf model; the caches, flags,
	/// alias info and Oid are runtime-only state.
	/// </summary>
	[ProtoContract]
	public class PlayerStatisticsData
	{
		[ProtoMember(1)]
		public NicknameRoom Player { get; set; }

		[ProtoMember(2)]
		public Dictionary<int, GameTypeStatData> GameTypeDatas;

		[ProtoMember(3)]
		public int TotalHandsCount;


		/// <summary>
		/// Tag 10 applies to the default model, while RangeReseachTypeModel maps this same member
		/// to tag 4, so data written by one model must be read back with the same model.
		/// </summary>
		[ProtoMember(10)]
		public Dictionary<HerosGameTypeDataKey, GameTypeStatData> HerosGameTypeDatas;


		/// <summary>
		/// Built with a Psd back-reference to this object in the constructor; GetGameTypeDataFull
		/// and GetStatDataFull read through it rather than from GameTypeDatas directly.
		/// </summary>
		public GameTypeStatDataCache GameTypeStatDataCache;

		public HerosGameTypeStatDataCache HerosGameTypeStatDataCache;

		public bool IsPartial;

		public bool IsChangedByAutoImport;

		/// <summary>
		/// Being non-null is what marks this object as an alias group; IsAlias, PlayerAliasKey and
		/// Players all branch on it, and AliasId is only used then.
		/// </summary>
		public List<NicknameRoom> AliasPlayers;

	    public int AliasId;

		[ProtoMember(6)] public PlayerReportData ReportData;

		[ProtoMember(7)]
	    public PlayerWinningsSummary WinnningsSummary;

        [ProtoMember(9)]
	    public PlayerTournamentSummaries TournamentSummaries;

		public uint Oid;
		/// <summary>
		/// Taken by the Full getters, the filter OrCreate methods, the cached updates and the
		/// major-game-type queries; GetGameTypeData, GetHandsCount, AddData and the plain OrCreate
		/// methods do not take it.
		/// </summary>
		readonly object myLock = new object();

		static RuntimeTypeModel rangeReseachTypeModel;

		/// <summary>
		/// Built and compiled once, on first access, as a separate protobuf model that carries only
		/// Player, GameTypeDatas, TotalHandsCount and HerosGameTypeDatas, leaving out report data,
		/// winnings and tournament summaries.
		/// </summary>
		public static RuntimeTypeModel RangeReseachTypeModel
		{
			get
			{
				if (rangeReseachTypeModel == null)
				{
					rangeReseachTypeModel = RuntimeTypeModel.Create();
					MetaType meta = rangeReseachTypeModel.Add(typeof(PlayerStatisticsData), false);
					meta.AddField(1, "Player");
					meta.AddField(2, "GameTypeDatas");
					meta.AddField(3, "TotalHandsCount");
					meta.AddField(4, "HerosGameTypeDatas");
					rangeReseachTypeModel.Compile();
				}
				return rangeReseachTypeModel;
			}
		}

		/// <summary>
		/// All containers start non-null so callers can index them at once; ReportData alone starts
		/// null and is created on demand by Add and AddReportData.
		/// </summary>
		public PlayerStatisticsData()
		{
			GameTypeDatas = new Dictionary<int, GameTypeStatData>();
			HerosGameTypeDatas = new Dictionary<HerosGameTypeDataKey, GameTypeStatData>();
			WinnningsSummary = new PlayerWinningsSummary();
			TournamentSummaries = new PlayerTournamentSummaries();
			GameTypeStatDataCache = new GameTypeStatDataCache { Psd = this };
			HerosGameTypeStatDataCache = new HerosGameTypeStatDataCache { Psd = this };
		}

		public bool IsAlias
		{
			get
			{
				return AliasPlayers != null;
			}
		}

        public PlayerAliasKey PlayerAliasKey
        {
            get
            {
                return IsAlias
                    ? PlayerAliasKey.FromAlias(this.AliasId)
                    : PlayerAliasKey.FromSinglePlayer(this.Player);
            }
        }


	    /// <summary>
	    /// Builds a new provider on each access, over the alias list or the single player.
	    /// </summary>
	    public IPlayersProvider Players
	    {
	        get
	        {
	            if (IsAlias)
	                return new MultiplePlayerProvider(AliasPlayers);
	            else
	                return new SinglePlayersProvider(Player);
	        }
	    }

	    /// <summary>
	    /// Yields null when the cache has no item for the game type; otherwise the item's stat data
	    /// for the filter.
	    /// </summary>
	    public StatData GetStatDataFull(int filterId, int gameTypeId)
		{
			lock (myLock)
			{
				var itemdata = GameTypeStatDataCache.GetItem(gameTypeId);
				if (itemdata == null)
					return null;

				return itemdata.GetStatData(filterId);
			}
		}


		public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
		{
			lock (myLock)
				return GameTypeStatDataCache.GetItem(gameTypeId);
		}

		public StatData GetHerosStatDataFull(int filterId, HerosGameTypeDataKey key)
		{
			lock (myLock)
			{
				var itemdata = HerosGameTypeStatDataCache.GetItem(key);
				if (itemdata == null)
					return null;

				return itemdata.GetStatData(filterId);
			}
		}

	    public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeOptionId, byte heroId)
	    {
	        return GetHerosGameTypeDataFull(new HerosGameTypeDataKey()
	        {
	            GameTypeOptionId = gameTypeOptionId,
                HeroId = heroId
	        });
	    }

		public GameTypeStatData GetHerosGameTypeDataFull(HerosGameTypeDataKey key)
		{
			lock (myLock)
				return HerosGameTypeStatDataCache.GetItem(key);
		}

		/// <summary>
		/// A plain dictionary lookup with no lock and no subtype aggregation, returning null when
		/// the id has no entry.
		/// </summary>
		public virtual GameTypeStatData GetGameTypeData(int gameTypeId)
		{
			GameTypeStatData statData = null;
			GameTypeDatas.TryGetValue(gameTypeId, out statData);
			return statData;
		}

		public GameTypeStatData GetGameTypeDateOrCreate(int gameTypeid)
		{
			return GameTypeDatas.GetOrCreate(gameTypeid);
		}

		/// <summary>
		/// Walks game type data, then filter data by short id, creating both if missing, and wraps
		/// the result with ToFsd, all under myLock.
		/// </summary>
		public FilterStatData GetFilterStatDataOrCreateByShortId(ushort filterShortId, int gameTypeId)
		{
			lock (myLock)
				return GameTypeDatas.GetOrCreate(gameTypeId).FiltersData.GetOrCreate(filterShortId).ToFsd(filterShortId);
		}

		/// <summary>
		/// Same path as the short-id overload, converting the full filter id with GetFilterShortId
		/// for both the lookup and ToFsd.
		/// </summary>
		public FilterStatData GetFilterStatDataOrCreate(int filterId, int gameTypeId)
		{
			lock (myLock)
				return GameTypeDatas.GetOrCreate(gameTypeId).FiltersData.GetOrCreate(filterId.GetFilterShortId()).ToFsd(filterId.GetFilterShortId());
		}

		public virtual GameTypeStatData GetHerosGameTypeData(HerosGameTypeDataKey key)
		{
			// Hero id 0 means all heroes: it returns a union over every hero's entry of the key's
			// game type option, as GetHerosHandsCount counts them.
			if (key.HeroId == 0)
				return GameTypeStatData.Union(HerosGameTypeDatas.Where(x => x.Key.GameTypeOptionId == key.GameTypeOptionId).Select(x => x.Value));

			// A specific hero is a plain lookup that returns null when absent.
			GameTypeStatData statData = null;
			HerosGameTypeDatas.TryGetValue(key, out statData);

			return statData;
		}

	    public GameTypeStatData GetHerosGameTypeDateOrCreate(int gameTypeOptionId, byte heroId)
	    {
	        return GetHerosGameTypeDateOrCreate(new HerosGameTypeDataKey()
	        {
	            GameTypeOptionId = gameTypeOptionId,
                HeroId = heroId
	        });
	    }

	    public GameTypeStatData GetHerosGameTypeDateOrCreate(HerosGameTypeDataKey key)
		{
			return HerosGameTypeDatas.GetOrCreate(key);
		}

	    public FilterStatData GetHerosFilterStatDataOrCreate(int filterId, int gameTypeOptionId, byte heroId)
	    {
	        return GetHerosFilterStatDataOrCreate(filterId, new HerosGameTypeDataKey()
	        {
	            GameTypeOptionId = gameTypeOptionId,
                HeroId = heroId
	        });
        }

        public FilterStatData GetHerosFilterStatDataOrCreate(int filterId, HerosGameTypeDataKey key)
		{
			lock (myLock)
				return HerosGameTypeDatas.GetOrCreate(key).FiltersData.GetOrCreate(filterId.GetFilterShortId()).ToFsd(filterId.GetFilterShortId());
		}

		/// <summary>
		/// Locks the StatData instance rather than myLock, so updates to different filters' data do
		/// not block each other.
		/// </summary>
		public void UpdateFilterStat(FilterStatData fsd, CheckFilterData checkData, bool allowDuplicatesInDiagrams = false)
		{
			lock (fsd.StatData)
				fsd.StatData.Update(checkData, true, allowDuplicatesInDiagrams);
		}

		/// <summary>
		/// Applies one check result to every cached item whose game type the given type is a
		/// subtype of. For example, an update for a subtype also reaches a cached aggregate of its
		/// parent type. Throws InvalidOperationException if gameTypeId or any cached key is not
		/// configured. A cached item lacking this filter gets a new StatData seeded from checkData.
		/// </summary>
		public void UpdateCachedFilterStatData(ushort filterShortId, int gameTypeId, CheckFilterData checkData)
		{
			lock (myLock)
			{
				GameTypeOption gameTypeOption = ConfigGameTypes.I.FindGameType(gameTypeId) ?? throw new InvalidOperationException("No gametype with id = " + gameTypeId);

				foreach (GameTypeStatData dataItem in
					GameTypeStatDataCache.CachedItems
						.Where(x => gameTypeOption.GameType.IsSubtypeOf(ConfigGameTypes.I.FindGameType(x.Key)?.GameType ?? throw new InvalidOperationException("No gametype with id = " + x.Key)))
						.Select(x => x.Value))
				{
					if (GameTypeDatas.ContainsValue(dataItem))
						continue; //gametype data cached item loaded through full item - stat data of both already updated - 
					//skip current to avoid double update

					var statData = dataItem.GetStatData(filterShortId);
					if (statData == null)
					{
						dataItem.AddStatData(filterShortId, new StatData().Update(checkData));
						continue;
					}

					statData.Update(checkData);
				}
			}
		}

		public void UpdateCachedHerosFilterStatData(int filterId, int gameTypeOptionId, byte heroId, CheckFilterData checkData)
	    {
	        UpdateCachedHerosFilterStatData(filterId, new HerosGameTypeDataKey()
	        {
	            GameTypeOptionId = gameTypeOptionId,
                HeroId = heroId
	        },
            checkData);
        }

		/// <summary>
		/// Mirrors UpdateCachedFilterStatData for hero data, but uses filterId itself as the stat
		/// key instead of a short id.
		/// </summary>
		public void UpdateCachedHerosFilterStatData(int filterId, HerosGameTypeDataKey key, CheckFilterData checkData)
		{
			lock (myLock)
			{
				GameTypeOption gameTypeOption = ConfigGameTypes.I.FindGameType(key.GameTypeOptionId);

				foreach (GameTypeStatData dataItem in
					HerosGameTypeStatDataCache.CachedItems
					.Where(x =>
						gameTypeOption.GameType.IsSubtypeOf(ConfigGameTypes.I.FindGameType(x.Key.GameTypeOptionId).GameType))
						.Select(x => x.Value))
				{
					// Skips items that are the stored dictionary values themselves, for the same
					// double-update reason as the non-hero loop.
					if (HerosGameTypeDatas.ContainsValue(dataItem))
						continue;

					var statData = dataItem.GetStatData(filterId);
					if (statData == null)
					{
						dataItem.AddStatData(filterId, new StatData().Update(checkData));
						continue;
					}

					statData.Update(checkData);
				}
			}
		}

		/// <summary>
		/// Scans configured game types of the requested kind (tourney or cash), counting hands
		/// including subtypes. Only a strictly larger count replaces the pick, so ties keep the
		/// first type found. Returns null if the dictionary is empty or no type has more than zero
		/// hands.
		/// </summary>
		public GameTypeOption GetMajorGameType(bool isTourney)
		{
			lock (myLock)
			{
				if (GameTypeDatas.Count == 0) return null;
				int hands = 0;
				GameTypeOption gameTypeOption = null;
				foreach (GameTypeOption opt in ConfigGameTypes.I.GameTypes.Where(x => x.GameType.IsTourney == isTourney))
				{
					int hands2 = GetHandsCount(opt.Id);
					if (hands2 <= hands)
						continue;
					hands = hands2;
					gameTypeOption = opt;
				}
				return gameTypeOption;
			}
		}

		/// <summary>
		/// Unlike GetMajorGameType, only ids already present in GameTypeDatas are candidates; an
		/// empty dictionary gives 0.
		/// </summary>
		public int GetMajorGameTypeId()
		{
			lock (myLock)
			{
			    return GameTypeDatas.Count == 0
			        ? 0
			        : GameTypeDatas.WithMaxValue(a => GetHandsCount(a.Key)).Key;
			}
		}

        public GameTypeStatData GetMajorData()
        {
            lock (myLock)
            {
                if (GameTypeDatas.Count == 0)
                {
                    return null;
                }

                // Keys unknown to the configuration are dropped before picking the maximum; the
                // nested GetGameTypeDataFull takes myLock again, which C# lock allows on the same
                // thread.
                var gameTypeRow = GameTypeDatas.Where(x => ConfigGameTypes.I.IsGameTypeIdValid(x.Key)).WithMaxValue(a => GetHandsCount(a.Key));
                return GetGameTypeDataFull(gameTypeRow.Key);
            }
        }

		public void IncrementCashWinData(PlayerStatisticsWinData delta)
		{
			lock (myLock)
				WinnningsSummary.CashWinData.Add(delta);
		}

		/// <summary>
		/// Sums HandsCount over the type itself and its subtypes, with Union dropping duplicate
		/// options; unknown ids give 0. For example, type 5 with 100 hands and subtypes 6 (no
		/// entry) and 7 (30 hands) gives 100 + 0 + 30 = 130.
		/// </summary>
		public int GetHandsCount(int gameTypeId)
		{
			GameTypeOption gameTypeOption = ConfigGameTypes.I.FindGameType(gameTypeId);
			if (gameTypeOption == null) return 0;
			IEnumerable<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(gameTypeOption);

			return ((IEnumerable<GameTypeOption>)gameTypeOption.ToIEnumerableWithSingleItem().Union((IEnumerable<GameTypeOption>)subtypes)).Sum(a => GetGameTypeData(a.Id)?.HandsCount ?? 0);
		}

		/// <summary>
		/// Same aggregation as GetHandsCount, but over AmountWon, with missing entries counted as
		/// zero.
		/// </summary>
		public double GetAmountWon(int gameTypeId)
		{
			GameTypeOption gameTypeOption = ConfigGameTypes.I.FindGameType(gameTypeId);
			if (gameTypeOption == null)
				return 0.0;
			IEnumerable<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(gameTypeOption);
			return ((IEnumerable<GameTypeOption>)gameTypeOption.ToIEnumerableWithSingleItem().Union((IEnumerable<GameTypeOption>)subtypes)).Sum(a => GetGameTypeData(a.Id)?.AmountWon ?? 0.0f);
		}

		/// <summary>
		/// Gives amount won per 100 hands over every cash game type that has data. For example, 50
		/// won over 2000 hands gives 50 * 100 / 2000 = 2.5. Returns null instead of dividing when
		/// there are no hands; hands is always assigned.
		/// </summary>
		public double? GetCashWinRate(out int hands)
		{
			double num = 0.0;
			hands = 0;

            foreach (var gameTypeStatData in ConfigGameTypes.I.CashGameTypes.Select(a => GetGameTypeData(a.Id)).NotNull())
			{
				num += gameTypeStatData.AmountWon;
				hands += gameTypeStatData.HandsCount;
			}
			if (hands == 0)
				return new double?();
			else
				return new double?(num * 100 / hands);
		}

		public int GetHerosHandsCount(int gameTypeOptionId, byte heroId)
		{
		    return this.GetHerosHandsCount(new HerosGameTypeDataKey()
		    {
		        GameTypeOptionId = gameTypeOptionId,
                HeroId = heroId
		    });
		}

		/// <summary>
		/// With hero id 0, sums hands of every hero's entry for the type and each subtype;
		/// otherwise sums just that hero's entries across the same set of types.
		/// </summary>
		public int GetHerosHandsCount(HerosGameTypeDataKey key)
		{
			GameTypeOption g = ConfigGameTypes.I.FindGameType(key.GameTypeOptionId);

			if (g == null)
				return 0;

			IEnumerable<GameTypeOption> subtypes = ConfigGameTypes.I.GetSubtypes(g);

			if (key.HeroId == 0)
				return ((IEnumerable<GameTypeOption>)g.ToIEnumerableWithSingleItem()).Union((IEnumerable<GameTypeOption>)subtypes).Sum(x => HerosGameTypeDatas.Where(kv => kv.Key.GameTypeOptionId == x.Id).Sum(kv => kv.Value.HandsCount));
			else
				return ((IEnumerable<GameTypeOption>)g.ToIEnumerableWithSingleItem()).Union((IEnumerable<GameTypeOption>)subtypes).Sum(x => GetHerosGameTypeData(new HerosGameTypeDataKey() { GameTypeOptionId = x.Id, HeroId = key.HeroId })?.HandsCount ?? 0);
		}


		/// <summary>
		/// Creates ReportData on first use and returns this so calls can be chained.
		/// </summary>
		public PlayerStatisticsData Add(ReportHandData reportHandData)
		{
			if (ReportData == null)
				ReportData = new PlayerReportData();
			ReportData.Add(reportHandData);

			return this;
		}

		/// <summary>
		/// Throws on null. Existing entries accumulate through AddData, and missing keys are added
		/// as Clone() results. ignoreReportData skips the winnings and tournament summaries, and
		/// ReportData is never merged here; AddReportData handles that. No lock is taken.
		/// </summary>
		public PlayerStatisticsData AddData(PlayerStatisticsData other, bool ignoreReportData = false)
		{
			if (other == null)
				throw new ArgumentNullException(nameof(other));

			foreach (KeyValuePair<int, GameTypeStatData> keyValuePair in other.GameTypeDatas)
			{
				GameTypeStatData statData;
				if (GameTypeDatas.TryGetValue(keyValuePair.Key, out statData))
					statData.AddData(keyValuePair.Value);
				else
					GameTypeDatas.Add(keyValuePair.Key, keyValuePair.Value.Clone());
			}

			foreach (KeyValuePair<HerosGameTypeDataKey, GameTypeStatData> keyValuePair in other.HerosGameTypeDatas)
			{
				GameTypeStatData statData;
				if (HerosGameTypeDatas.TryGetValue(keyValuePair.Key, out statData))
					statData.AddData(keyValuePair.Value);
				else
					HerosGameTypeDatas.Add(keyValuePair.Key, keyValuePair.Value.Clone());
			}


			TotalHandsCount += other.TotalHandsCount;

			if (ignoreReportData)
				return this;

			WinnningsSummary.CashWinData.Add(other.WinnningsSummary.CashWinData);
            TournamentSummaries.Add(other.TournamentSummaries);
			WinnningsSummary.TournamentsWinData.Add(other.WinnningsSummary.TournamentsWinData);


			return this;
		}


		public PlayerStatisticsData AddReportData(List<ReportHandData> cashData, List<ReportHandData> tourneyDatas)
		{
			// The early return needs both lists non-null and empty, since a null list makes its
			// ?.Count == 0 test false.
			if (cashData?.Count == 0 && tourneyDatas?.Count == 0)
			{
				return this;
			}

			var reportData = ReportData ?? (ReportData = new PlayerReportData());
			if (cashData != null && cashData.Count > 0)
			{
				reportData.AddCashData(cashData);
			}
			if (tourneyDatas != null && tourneyDatas.Count > 0)
			{
				reportData.AddTourneyData(tourneyDatas);
			}

			return this;
		}

		/// <summary>
		/// Merges other's cash and tourney report entries into this ReportData, creating it only
		/// when there is something to add; other itself is not null-checked.
		/// </summary>
		public PlayerStatisticsData AddReportData(PlayerStatisticsData other)
		{
			PlayerReportData cur;
			if ((other.ReportData?.CashDatas?.Count ?? 0) == 0 && (other.ReportData?.TourneysDatas?.Count ?? 0) == 0)
				return this;

			if (ReportData == null)
				ReportData = new PlayerReportData();
			cur = ReportData;

			if ((other.ReportData?.CashDatas?.Count ?? 0) > 0)
			{
				cur.AddCashData(other.ReportData.CashDatas);
			}
			if ((other.ReportData?.TourneysDatas?.Count ?? 0) > 0)
			{
				cur.AddTourneyData(other.ReportData.TourneysDatas);
			}

			return this;
		}

		/// <summary>
		/// True only when ReportData and its tourney list both exist and hold at least one entry.
		/// </summary>
		public bool HasTourneyDatas()
		{
			lock (myLock)
			{
			    return this.ReportData?.TourneysDatas?.Any() == true;
			}
		}

		public bool HasCashDatas()
		{
			lock (myLock)
			{
			    return this.ReportData?.CashDatas?.Any() == true;
			}
		}
	}
}
