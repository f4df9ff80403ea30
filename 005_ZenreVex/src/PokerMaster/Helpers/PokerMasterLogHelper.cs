/*
 * Logs a hand-processing exception and, when captured hand data is present, saves that data to a
 * per-game file in a PokerMasterErrorHands folder under the logs directory. One overload writes
 * serialized state changes as text, named by the first state change's game number. The other
 * writes packets as bytes, named by the game number passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Common;
using CalsaLia.PokerMasterCore.Packets;

using ZenreVex.Common;

using CalsaLiaLive;

namespace ZenreVex.PokerMaster.Helpers
{
	public class PokerMasterLogHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogHandError(string msg, Exception ex, List<SCGameRoomStateChange> stateChanges, SessionAdvanced log)
		{
			// The exception always goes to the PokerMaster session, even when a separate log is
			// passed.
			LogSessions.PokerMaster.LogException(msg, ex);

			if (stateChanges != null && stateChanges.NotNull().Any())
			{
				var errorHandsFolder = $"{LogSessions.LogsDirectory}\\PokerMasterErrorHands";
				var logPath = $"{errorHandsFolder}\\{stateChanges.First().GameNumber}.txt";

				(log ?? LogSessions.PokerMaster).LogMessage($"Error hand saved into \"{logPath}\"");

				// The folder has to exist first, because File.WriteAllText does not create
				// directories.
				DirectoryHelper.CreateIfNotExists(errorHandsFolder);
				File.WriteAllText(logPath, stateChanges.SerializeToString());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogHandError(string msg, Exception ex, List<PacketReceivedEventArgs> packets, SessionAdvanced log, long gameNumber)
		{
			LogSessions.PokerMaster.LogException(msg, ex);

			if (packets != null && packets.NotNull().Any())
			{
				var errorHandsFolder = $"{LogSessions.LogsDirectory}\\PokerMasterErrorHands";
				// A game number of 0 means it is unknown, so the name becomes "U" plus a generated
				// id; for example, 0 gives "U<id>.txt" and 123 gives "123.txt".
				var logPath = $"{errorHandsFolder}\\{(gameNumber != 0 ? gameNumber.ToString() : "U" + IdHelper.GenerateUniqueId())}.txt";

				(log ?? LogSessions.PokerMaster).LogMessage($"Error hand saved into \"{logPath}\"");

				DirectoryHelper.CreateIfNotExists(errorHandsFolder);
				File.WriteAllBytes(logPath, packets.SerializeToBytes());
			}
		}
	}
}
