/*
 * Records every nickname and room pair whose statistics were read from the shared PsdCache, so
 * that SaveChanges saves exactly those pairs and then forgets them. Both methods lock the same
 * object, so reads and the save-and-clear step do not interleave.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Helpers;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Import
{
	public class PsdForTournamentSummaryProvider : IPsdForTournamentSummaryProvider
	{
		private readonly PsdCache _cache = Workflow.Get<PsdCache>();
		private readonly HashSet<NicknameRoom> _changedPsdNicknameRooms = new HashSet<NicknameRoom>();
		private readonly object _coverLock = new object();

		[CanBeNull]
		public PlayerStatisticsData GetPsd([NotNull] string nickname, Rooms room, long tournamentId)
		{
			lock (_coverLock)
			{
				var nicknameRoom = nickname.ToNicknameRoom(room);
				// The set holds each pair only once, so a player read many times is saved once.
				if (_changedPsdNicknameRooms.Contains(nicknameRoom) == false)
					_changedPsdNicknameRooms.Add(nicknameRoom);
				return _cache.GetPsd(nicknameRoom);
			}
		}

		public void SaveChanges()
		{
			lock (_coverLock)
			{
				_changedPsdNicknameRooms.ForEach(SavePsd);
				// Clearing after the saves means the next SaveChanges only writes pairs read since
				// this one.
				_changedPsdNicknameRooms.Clear();
			}
		}

		private void SavePsd(NicknameRoom nicknameRoom)
		{
			_cache.SavePsd(nicknameRoom);
		}
	}
}
