/*
 * Finds a table window for a process by asking the providers in order. Providers that accept the
 * process are asked first, and the rest are tried only if none of those returns a window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using CalsaLiaLive;

namespace ZenreVex.PokerMaster
{
	public class TableHwndByProcessProviderMixed : ITableHwndByProcessProvider
	{
		public List<ITableHwndByProcessProvider> _providers;
		public List<ITableHwndByProcessProvider> _defaultProviders;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanProvide(int processId)
		{
			// Accepts every process, so the composite can be asked about any process id.
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPtr GetTableHwnd(int processId)
		{
			var checkedProviders = new List<ITableHwndByProcessProvider>();
			foreach (var provider in _providers)
			{
				if (provider.CanProvide(processId) == false)
					continue;

				IntPtr hwnd = provider.GetTableHwnd(processId);
				if (hwnd != IntPtr.Zero)
					return hwnd;

				checkedProviders.Add(provider);
			}

			// Only providers whose CanProvide returned false get here, so no provider is queried
			// twice.
			foreach (var x in _providers.Where(x => checkedProviders.Contains(x) == false))
			{
				var hwnd = x.GetTableHwnd(processId);
				if (hwnd != IntPtr.Zero)
					return hwnd;
			}

			return IntPtr.Zero;
		}
	}
}
