/*
 * Ignores the window handle: every table reports having hands, and each request parses one fixed
 * PokerStars hand history file under the current directory's TestData folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Import.Providers.HandsFromFiles;

namespace ZenreVex.Import
{
	public class HandsOnTableProviderDebug : IHandsOnTableProvider
	{
		public List<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
		{
			return HandsFromFilesProvider.GetHandsFromFile(Environment.CurrentDirectory + "\\TestData\\TestHandHistory\\PokerStars\\AutoImport\\PS_NL100_EUR_SH_2013_8_3_2x7qlw_17.txt").ToList();
		}

		public bool HasHandsOnTable(IntPtr tableHwnd)
		{
			return true;
		}
	}
}
