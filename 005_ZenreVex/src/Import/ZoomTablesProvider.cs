/*
 * Records which table windows host zoom hands, learned from auto-imported hands, and answers zoom
 * lookups by window handle. Only zoom hands are stored, so a lookup returns true for a recorded
 * window and null for any other; false is never stored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;
using JetBrains.Annotations;

namespace ZenreVex.Import
{
	public class ZoomTablesProvider
	{
		private readonly IFindTable _findTable;
		
		[NotNull]
		private readonly Dictionary<IntPtr, bool> _data;

		/// <summary>
		/// Remembers the windows of the zoom hands auto-imported from then on.
		/// </summary>
		public ZoomTablesProvider()
		{
			_findTable = Workflow.Get<IFindTable>();
			_data = new Dictionary<IntPtr, bool>();
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandParsed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnHandParsed([NotNull] Hand hand)
		{
			if (!hand.IsZoom)
				return;

			lock (_data)
			{
				// A missing handle is resolved through the table finder, and the hand object
				// itself is updated with the result.
				if (hand.TableHwnd == IntPtr.Zero)
					hand.TableHwnd = _findTable.FindTable(hand);

				// Skips zero handles, windows that no longer exist, and handles already recorded,
				// so each handle is added once.
				if (hand.TableHwnd == IntPtr.Zero || WinApiHelper.IsWindow(hand.TableHwnd) == false || _data.ContainsKey(hand.TableHwnd))
					return;

				_data.Add(hand.TableHwnd, hand.IsZoom);
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[CanBeNull]
		public bool? IsZoomTable(IntPtr tableHwnd)
		{
			lock (_data)
			{
				// Locks the same dictionary as the event handler, so lookups never see a
				// half-finished insert.
				if (_data.TryGetValue(tableHwnd, out var zoomData))
					return zoomData;
			}

			return null;
		}
	}
}
