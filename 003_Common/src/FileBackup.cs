/*
 * Keeps a copy of one file so it can be rolled back. Backup copies _current to _temp, Restore
 * copies _temp back over _current and then deletes it, and ClearTemp discards the copy. Errors are
 * logged instead of thrown, and only Backup reports failure, by returning false.
 */
namespace Common
{
  using System;
  using System.IO;
  using System.Runtime.CompilerServices;

  public class FileBackup
  {
    private string _current;
    private string _temp;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetBackupPath(string path)
    {
      // The backup sits beside the file, so "a.json" gives "a.json.tmp".
      return path + ".tmp";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Backup()
    {
      try
      {
        if(File.Exists(_current)) File.Copy(_current, _temp, true);
      }
      catch (Exception e)
      {
        Logger.Main.LogException("in Backup", e);
        return false;
      }
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Restore()
    {
      try
      {
        if(File.Exists(_temp)) File.Copy(_temp, _current, true);
        // The copy is deleted only after a successful restore, because an exception skips this
        // call.
        ClearTemp();
      }
      catch (Exception e)
      {
        Logger.Main.LogException("in Restore", e);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearTemp()
    {
      try
      {
        if(File.Exists(_temp)) File.Delete(_temp);
      }
      catch (Exception e)
      {
        Logger.Main.LogException("in ClearTmp", e);
      }
    }

  }
}
