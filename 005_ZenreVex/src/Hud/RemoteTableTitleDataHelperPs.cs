/*
 * Fetches parsed title data for a table from a remote service and caches it per title. Because of
 * the lock, concurrent callers wait while one request runs, so a title that is already cached is
 * not requested again.
 */
using System.Collections.Generic;

using ClientServerCommon;
using Common;

namespace ZenreVex.Hud
{
	public class RemoteTableTitleDataHelperPs : ITableTitleDataHelper
	{
		private readonly Dictionary<string, TableTitleData> _data;
		private readonly object _lock;

		public RemoteTableTitleDataHelperPs()
		{
			_data = new Dictionary<string, TableTitleData>();
			_lock = new object();
		}

		public TableTitleData GetData(string tableTitle)
		{
			TableTitleData data = null;

			lock (_lock)
			{
				if (_data.TryGetValue(tableTitle, out data))
					return data;

				// The request runs inside the lock, so a slow request blocks lookups for all
				// titles.
				data = Workflow.Get<IEncryptedMessageSender>().RequestUntilConnected(
					new TableTitleDataRequest() { RoomId = 10, TableTitle = tableTitle },
					new RemoteTableTitleDataConnectionLostObserver(tableTitle));

				_data.Add(tableTitle, data);
			}

			return data;
		}
	}
}
