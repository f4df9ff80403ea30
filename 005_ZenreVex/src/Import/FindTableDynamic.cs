/*
 * Finds the table window for a hand by game number, using a map filled from DynamicNewHandReceived
 * events. If the game number is not in the map, it falls back to a new FindTableHelper lookup. The
 * map is locked on itself for both writing and reading.
 */
using System;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
	public class FindTableDynamic : IFindTable
	{
		private ExpirableDictionary<Int64, IntPtr> _gameNumberToTableHwnd;

		/// <summary>
		/// Learns the table window of each dynamic hand from the hands HudManager publishes.
		/// </summary>
		public FindTableDynamic()
		{
			_gameNumberToTableHwnd = new ExpirableDictionary<Int64, IntPtr>();
			Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicMessagesSequenceProcessed);
		}

		public void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
		{
			lock (_gameNumberToTableHwnd)
			{
				// Hands from these two caption sources are never recorded, so looking them up
				// always ends in the FindTableHelper fallback.
				if (msg.SideSoftware == SideSoftware.PacificCaption || msg.SideSoftware == SideSoftware.FullTiltCaption)
				{
					return;
				}

                _gameNumberToTableHwnd.Add(msg.GameNumber, msg.TableHwnd);
			}
		}

		public IntPtr FindTable(Hand hand)
		{
			IntPtr tableHwnd;

			lock (_gameNumberToTableHwnd)
			{
				if (_gameNumberToTableHwnd.TryGetValue(hand.GameNumber, out tableHwnd))
				{ 
					return tableHwnd;
				}
				else
				{
					return new FindTableHelper().FindTable(hand);
				}
			}
		}
	}
}
