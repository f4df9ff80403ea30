/*
 * Maps game numbers to the window handle of the table where they were played. Events add
 * PartyPoker dynamic hands only, while DynamicHandProcessedHandler, if called directly, records
 * any room. All access goes through one lock. Entries are never removed, so the sets keep growing
 * for the instance's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace ZenreVex.Hud
{
	public class TableByGamenumberProvider
	{
		private readonly Dictionary<IntPtr, HashSet<long>> _data;
		private readonly object _lock;

		/// <summary>
		/// Records the game numbers of the dynamic hands published by HudManager.
		/// </summary>
		public TableByGamenumberProvider()
		{
			_data = new Dictionary<IntPtr, HashSet<long>>();
			_lock = new object();
			global::Common.Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicHandProcessed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public IntPtr? GetTableHwnd(long gameNumber)
		{
			lock (_lock) 
			{
				// With no match, FirstOrDefault yields a default pair whose key is IntPtr.Zero,
				// and that becomes null below; if several windows hold the number, dictionary
				// enumeration order picks one.
				var res = _data.FirstOrDefault(x => x.Value.Contains(gameNumber));
				var hwnd = res.Key;
				if (hwnd == IntPtr.Zero)
					return null;
			
				return hwnd;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DynamicHandProcessedHandler(long gameNumber, IntPtr tableHwnd)
		{
			lock (_lock)
			{
				if (!_data.ContainsKey(tableHwnd))
					_data.Add(tableHwnd, new HashSet<long>() {gameNumber});
				else if (!_data[tableHwnd].Contains(gameNumber))
					_data[tableHwnd].Add(gameNumber);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDynamicHandProcessed(DynamicHandData obj)
		{
			if (obj.Room == Poker.Rooms.PartyPoker)
			{
				DynamicHandProcessedHandler(obj.GameNumber, obj.TableHwnd);
			}
		}
	}
}
