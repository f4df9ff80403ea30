/*
 * Keeps, for each player or alias and game type, the list of badge ids whose statistical
 * expressions currently evaluate to true, with BadgesLoader filling the entries from stored
 * statistics. When statistics change, OnPsdChanged re-checks only the badges that use the changed
 * filters. It does this for the player's own key and for every integrated alias containing that
 * player, editing the cached lists in place and publishing activation or deactivation events. Any
 * change to badges, or clearing the statistics, empties the whole cache; deleting an alias drops
 * only that alias's entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class BadgesCache
	: KeyValueCache<PlayerGameTypeId, List<int>>
		{
		/// <summary>
		/// Resolved once in the static constructor and shared by every instance, together with the
		/// two event objects below.
		/// </summary>
		private static Repository<Badge> badgeRepository;
		private static PlayerBadgeActivated badgeActivatedEvent;
		private static PlayerBadgeDeactivated badgeDeactivatedEvent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BadgesCache()
		{
			badgeRepository = Workflow.Get<Repository<Badge>>();
			badgeActivatedEvent = Workflow.EventAggregator.GetEvent<PlayerBadgeActivated>();
			badgeDeactivatedEvent = Workflow.EventAggregator.GetEvent<PlayerBadgeDeactivated>();
		}

		/// <summary>
		/// Entries are built by BadgesLoader on first use and dropped when badges, aliases or the
		/// statistics change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BadgesCache() : base(new BadgesLoader())
		{
			Workflow.EventAggregator.GetEvent<MultiEntitySaved<Badge>>().Subscribe(Badge_Changed);
			Workflow.EventAggregator.GetEvent<MultiEntityCreated<Badge>>().Subscribe(Badge_Inserted);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Badge>>().Subscribe(Badge_Removed);
			Workflow.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(PlayerAliasCache_Removed);
			Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(StatFilterCache_RemovedAll);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsBadgeActive(int badgeId, PlayerAliasKey playerAliasKey, int gameTypeId)
		{
			// A missing entry (null) and an entry without the id both give false.
			return GetItem(new PlayerGameTypeId
			{
				PlayerAliasKey = playerAliasKey,
				GameTypeId = gameTypeId
			})?.Contains(badgeId) is true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnPsdChanged(PsdChangedEventArgs e)
		{
			// Alias keys are ignored here; an alias is re-evaluated through the loop below
			// whenever one of its member players changes.
			switch (e.PlayerAliasKey.IsAlias)
			{
				case true:
					return;
				case false:
					UpdateActiveBadges(e.PlayerAliasKey, e.ChangedFiltersIds, e.GameTypeOption, e.Psd.GetGameTypeDataFull(e.GameTypeOption.Id));
					// Each integrated alias containing this player is re-evaluated with the same
					// changed filter ids, on the alias's own data.
					foreach (PlayerAlias item in AliasHelper.IntegratedAliasesContaining(e.PlayerAliasKey.SinglePlayer))
					{
						PlayerAliasKey aliasKey = PlayerAliasKey.FromAlias(item.Id);
						// If the alias has no statistics, the null-conditional chain passes null
						// and UpdateActiveBadges returns false for that alias.
						UpdateActiveBadges(aliasKey, e.ChangedFiltersIds, e.GameTypeOption, PsdCacheHelper.GetPsd(aliasKey)?.GetGameTypeDataFull(e.GameTypeOption.Id));
					}
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool UpdateActiveBadges(PlayerAliasKey playerAliasKey, List<int> changedFiltersIds, GameTypeOption gameTypeOption, GameTypeStatData gameTypeStatData)
		{
			if (gameTypeStatData == null)
			{
				return false;
			}
			// Set to true once any cached list gains or loses a badge; this is the return value.
			bool num = false;
			lock (CachedItems)
			{
				// Only entries already in the cache are touched; if none matches this key and game
				// type, nothing is evaluated and false is returned.
				foreach (KeyValuePair<PlayerGameTypeId, List<int>> cachePair in CachedItems.Where(kv =>
				{
					PlayerGameTypeId key = kv.Key;
					return key.PlayerAliasKey.Equals(playerAliasKey) && kv.Key.GameTypeId == gameTypeOption.Id;
				}))
				{
					// Only badges whose expression uses at least one changed filter id are
					// re-evaluated; all other badges keep their cached state.
					foreach (Badge item in badgeRepository.ListObjects.Where((Badge x) => x.StatisticalExpression.FiltersIds.Any(changedFiltersIds.Contains)))
					{
						object obj = ExpressionHelper.TryEvaluate(item.StatisticalExpression, gameTypeStatData);
						// Any result other than boolean true counts as inactive, so the badge is
						// removed if it is present.
						if (obj is bool && (bool)obj)
						{
							// The Contains check keeps ids unique in the list and publishes the
							// event only on a real change of state.
							if (!cachePair.Value.Contains(item.Id))
							{
								num = true;
								cachePair.Value.Add(item.Id);
								badgeActivatedEvent.Publish(new PlayersBadgeEventArgs(playerAliasKey, item.Id, gameTypeOption));
							}
						}
						else if (cachePair.Value.Contains(item.Id))
						{
							num = true;
							cachePair.Value.Remove(item.Id);
							badgeDeactivatedEvent.Publish(new PlayersBadgeEventArgs(playerAliasKey, item.Id, gameTypeOption));
						}
					}
				}
				return num;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveFromCache(PlayerAliasKey playerAliasKey)
		{
			lock (CachedItems)
			{
				// Keys are copied with ToList before removal so the collection is not modified
				// while it is being enumerated.
				foreach (PlayerGameTypeId item in CachedItems.Keys.Where((PlayerGameTypeId x) => x.PlayerAliasKey.Equals(playerAliasKey)).ToList())
				{
					base.RemoveFromCache(item);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Badge_Changed(Badge newP)
		{
			// Saving, creating or deleting any badge can change which expressions exist, so every
			// entry is dropped.
			Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Badge_Inserted(Badge newP)
		{
			Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Badge_Removed(Badge oldP)
		{
			Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StatFilterCache_RemovedAll(object s)
		{
			Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayerAliasCache_Removed(PlayerAlias alias)
		{
			// Only the deleted alias's own entries are dropped; entries for its member players
			// stay cached.
			RemoveFromCache(PlayerAliasKey.FromAlias(alias.Id));
		}
	}
}
