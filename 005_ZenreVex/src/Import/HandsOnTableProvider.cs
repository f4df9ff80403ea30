/*
 * Groups auto-imported hands by table window so callers can get the latest hands played at a
 * table. Each HandAutoImported event runs TryLoadTableHwnd. It fills in a missing window through
 * IFindTable, which is fetched from Workflow on first use. It then inserts the hand at the front
 * of that table's list, so index 0 is the newest. Reads return a copy taken under the same lock.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Poker;
using Gurock.SmartInspect;

namespace ZenreVex.Import
{
	public class HandsOnTableProvider : IHandsOnTableProvider
	{
		private readonly Dictionary<IntPtr, List<Hand>> _lastHandsOnTable;
		private readonly object _lock = new object();
		private IFindTable _findTable;

		/// <summary>
		/// Keeps every auto-imported hand under the table window it was played at.
		/// </summary>
		public HandsOnTableProvider()
		{
			_lastHandsOnTable = new Dictionary<IntPtr, List<Hand>>();
			global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(TryLoadTableHwnd);
		}

		private IFindTable _FindTable
		{
			get {
				if (this._findTable == null)
				{
					this._findTable = global::Common.Workflow.Get<IFindTable>();
				}
				return this._findTable;
			}
		}

		private void TryLoadTableHwnd(Hand a)
		{
			// A hand is skipped only if it has no hero and is not from PokerMaster, so PokerMaster
			// hands are kept even without a hero.
			if (a.Room != Rooms.PokerMaster && a.HasHero == false)
			{
				return;
			}

			lock (_lock)
			{
				if (AutoImportWorker.IsStarted)
				{
					if (a.TableHwnd == IntPtr.Zero)
					{
					    a.TableHwnd = this._FindTable.FindTable(a);
					}

					// Hands whose window still cannot be found are dropped, as are all hands that
					// arrive while AutoImportWorker is not started.
					if (a.TableHwnd != IntPtr.Zero)
					{
						_lastHandsOnTable.AddOrInsertToList(a.TableHwnd, 0, a);
					}
				}
			}
		}

		public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
		{
			lock (_lock)
			{
				List<Hand> hands = _lastHandsOnTable.GetValue(tableHwnd);
				return hands == null ? null : new List<Hand>(hands);
			}
		}

		public bool HasHandsOnTable(IntPtr tableHwnd)
		{
		    bool ret;
			lock (_lock)
			{
				ret = _lastHandsOnTable.ContainsKey(tableHwnd);
			}
			return ret;
		}
	}
}
