/*
 * Requests title data remotely on the first call. Later calls return that first result whatever
 * tableTitle they pass.
 */
using ClientServerCommon;
using Common;

namespace ZenreVex.Hud
{
	public class RemoteTitleHelperPSSingle : ITableTitleDataHelper
	{
		private readonly object _lock;
		private TableTitleData _titleData;

		public RemoteTitleHelperPSSingle()
		{
			_lock = new object();
		}


		public TableTitleData GetData(string tableTitle)
		{
			lock (_lock)
			{
				// A null result leaves the field null, so the next call requests again.
				if (_titleData == null)
				{
					_titleData = Workflow.Get<IEncryptedMessageSender>()
						.RequestUntilConnected(
							new TableTitleDataRequest() { TableTitle = tableTitle, RoomId = 10 },
							new RemoteTableTitleDataConnectionLostObserver(tableTitle));
				}
			}
			
			return _titleData;
		}
	}
}
