/*
 * Appends hand-history text to one file per table, grouped under the configured directory by room
 * and by year, month and day. A lock serializes all saves on the same instance, so concurrent
 * callers cannot interleave appends to a file. An I/O failure gets a single retry after a 100 ms
 * pause; a second failure propagates to the caller.
 */
using System;
using CalsaLiaLive.LiveActions;
using System.IO;
using Common;
using ZenreVex.ParseAndProcess;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ZenreVex.Live
{
  public class LiveHhSaver : ILiveHandsSaver
  {
    /// <summary>
    /// Root folder for all saved files; paths are joined with backslashes.
    /// </summary>
    public string Directory;

    object lockObj = new Object();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName)
    {
      lock (lockObj)
      {
        // Yields Directory\room\year\month\day\table.txt, with month and day not zero-padded.
        var path = string.Format("{0}\\{1}", Directory, GetHhFilePath(hh, datePlayer, tableName, roomName));

        try
        {
          DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
          if (File.Exists(path))
          {
            // When the file already exists, a blank line separates the new hand from the previous
            // one.
            File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
          }
          else
          {
            File.AppendAllText(path, hh);
          }
        }
        catch (IOException)
        {
          // The wait blocks while holding the lock, so other savers also wait.
          Task.Delay(100).Wait();

          DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
          if (File.Exists(path))
          {
            File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
          }
          else
          {
            File.AppendAllText(path, hh);
          }
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string GetHhFilePath(string hh, DateTime datePlayer, string tableName, string roomName)
    {
      return string.Format("{0}\\{1}\\{2}\\{3}\\{4}.txt", roomName, datePlayer.Year, datePlayer.Month, datePlayer.Day, tableName);
    }
  }
}
