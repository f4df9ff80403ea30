/*
 * Builds one cache entry: the ids of all badges whose statistical expression evaluates to true on
 * the statistics of one player or alias for one game type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class BadgesLoader
	: IItemLoader<PlayerGameTypeId, List<int>>
		{
		private static PsdCache psdCache;
		private static AliasPsdCache aliasPsdCache;
		private static Repository<Badge> badgeRepository;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static BadgesLoader()
		{
			psdCache = Workflow.Get<PsdCache>();
			aliasPsdCache = Workflow.Get<AliasPsdCache>();
			badgeRepository = Workflow.Get<Repository<Badge>>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<int> LoadItem(PlayerGameTypeId player)
		{
			List<int> list = new List<int>();
			// Alias keys read from the alias cache and single players from the player cache; a
			// missing record or game type yields null, and an empty list is returned.
			GameTypeStatData gameTypeStatData = ((!player.PlayerAliasKey.IsAlias) ? psdCache.GetPsd(player.PlayerAliasKey.SinglePlayer) : aliasPsdCache.GetAliasPsd(player.PlayerAliasKey.AliasId))?.GetGameTypeDataFull(player.GameTypeId);
			if (gameTypeStatData == null)
			{
				return list;
			}
			// Badges without an expression value are skipped.
			foreach (Badge item in from x in badgeRepository.ListObjects
				where x.StatisticalExpression?.Value != null
				select x)
			{
				// A badge whose evaluation throws is left out instead of failing the whole load.
				try
				{
					object obj = ExpressionHelper.Evaluate(item.StatisticalExpression, gameTypeStatData);
					if (obj is bool && (bool)obj)
					{
						list.Add(item.Id);
					}
				}
				catch (Exception)
				{
				}
			}
			return list;
		}
	}
}
