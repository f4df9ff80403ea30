/*
 * Caches a window handle for each process id, and derived classes decide which processes they
 * serve and how a handle is loaded.
 */
using System;
using System.Runtime.CompilerServices;

using Common;
using CalsaLiaLive;

namespace ZenreVex.PokerMaster
{
	public abstract class TableHwndProvider : KeyValueCache<int, IntPtr>, ITableHwndByProcessProvider
	{
		private object _locker = new object();

		// Each provider overrides LoadItem, so the cache needs no load function.
		protected TableHwndProvider() : base((Func<int, IntPtr>)null)
		{
		}

		public abstract bool CanProvide(int processId);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPtr GetTableHwnd(int packetsProcessId)
		{
			// The lock serializes the lookup and any refresh across threads.
			lock (_locker)
			{
				IntPtr hwnd = GetItem(packetsProcessId);

				// A cached handle whose window no longer exists is removed and fetched once more,
				// and that value is returned unchecked.
				if (!WinApiHelper.IsWindow(hwnd) &&
				    IsCached(packetsProcessId))
				{
					RemoveFromCache(packetsProcessId);
					return GetItem(packetsProcessId);
				}

				return hwnd;
			}
		}
	}
}
