/*
 * Static helpers for folder work: finding system folders, creating, deleting, emptying and copying
 * directory trees, checking names, comparing paths and loading objects from files in a folder. The
 * path helpers build on each other: RemoveSubfolders calls IsSubPathOf, which relies on
 * WithEnding, which uses Right. Methods whose names end in IfExists check for the folder first,
 * while RemoveAllFiles, GetAllFiles and CopyFiles throw if the folder is missing.
 */
namespace Common
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;

  using Gurock.SmartInspect;

  public class DirectoryHelper
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CreateIfNotExists(string dir)
    {
      if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
    }

    public static string AppDataRoaming
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); }
    }

    public static string AppDataLocal
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
    }

    public static string Documents
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
    }

    public static string User
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); }
    }

    public static string ProgramFilesX86
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetRootDir()
    {
      // Takes the root of the Windows folder path, so "C:\Windows" gives "C:\".
      return Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DeleteIfExists(string dir)
    {
      // Any failure, such as a locked file, is logged and swallowed, so callers can't tell whether
      // the folder was removed.
      try
      {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
      }
      catch (Exception e)
      {
        SiAuto.Main.LogException("in DeleteDir", e);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveAllFilesIfExists(string dir, SearchOption searchOption)
    {
      // The check is needed because RemoveAllFiles would throw on a missing folder. Only files are
      // deleted; the folder tree stays in place.
      if (Directory.Exists(dir)) RemoveAllFiles(dir, searchOption);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveAllFiles(string dir, SearchOption searchOption = SearchOption.AllDirectories, string filesFilter = "*")
    {
      foreach (var p in Directory.GetFiles(dir, filesFilter, searchOption))
      {
        File.Delete(p);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveEmptyDirectories(string dir)
    {
      // Only folders below dir are examined, never dir itself. The Where filter runs as the loop
      // goes, so a folder already removed along with an ancestor earlier in the loop is skipped
      // instead of failing.
      foreach (var d in Directory.GetDirectories(dir, "*", SearchOption.AllDirectories).Where(Directory.Exists))
      {
        // A folder counts as empty when no file exists anywhere beneath it, so a folder holding
        // only empty subfolders is deleted, subfolders included.
        if (Directory.GetFiles(d, "*", SearchOption.AllDirectories).Any()) continue;
        Directory.Delete(d, true);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetDirectoryAbsolutePath(string path)
    {
      // Returns the parent part of path as given, so "C:\a\b.txt" gives "C:\a". A relative path
      // stays relative.
      return Path.GetDirectoryName(path);
    }

    /// <summary>
    /// True when name can be used as one folder name: not blank, not "." or "..", and free of the
    /// characters a file name may not hold (such as \ / : * ? " &lt; &gt; |).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool VerifyFolderName(string name)
    {
      if (string.IsNullOrWhiteSpace(name) || name == "." || name == "..")
        return false;

      // The explicit list is checked as well because the characters returned by
      // GetInvalidFileNameChars depend on the platform.
      return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }) < 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetLastFolderName(string path)
    {
      var di = new DirectoryInfo(path);
      return di.Name;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CopyFiles(string sourceDir, string targetDir, SearchOption searchOption = SearchOption.AllDirectories)
    {
      foreach (var d in Directory.GetDirectories(sourceDir, "*", searchOption))
      {
        // Folders are created before any file is copied so each target folder of File.Copy already
        // exists.
        Directory.CreateDirectory(d.Replace(sourceDir, targetDir));
      }
      foreach (var s in Directory.GetFiles(sourceDir, "*.*", searchOption))
      {
        // Existing target files are overwritten.
        File.Copy(s, s.Replace(sourceDir, targetDir), true);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> LoadObjects<T>(string dir, string extension, bool includeSubDirectories = false, ISaveLoadObjectService iSaveLoadObjectService = null)
    {
      iSaveLoadObjectService = iSaveLoadObjectService ?? new SaveLoadObjectProto();
      // The file list is read at once, but each file is loaded only when the result is enumerated.
      // Results equal to default(T) are dropped: for a reference type that means null, and for a
      // value type also any value equal to its default.
      if (Directory.Exists(dir)) return Directory.GetFiles(dir, "*" + extension, includeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                                                 .Select(x => iSaveLoadObjectService.TryLoadObject<T>(x))
                                                 .Where(x => !object.Equals(x, default(T)));
      return new List<T>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool NotExistOrEmpty(string directory)
    {
      // Empty means no file anywhere beneath, so a tree of empty folders also counts.
      return !Directory.Exists(directory) || !Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Any();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<string> GetAllFiles(string directory)
    {
      return Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CheckExistance(string dir)
    {
      if(!Directory.Exists(dir))
        throw new IOException($"Directory \"{dir}\" doesn't exist");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RemoveSubfolders(IList<string> directories)
    {
      var removeList = new List<string>();
      foreach (var directory in directories)
      {
        // A directory is dropped when it lies under another entry. Removals are collected and
        // applied only after the loop, because changing the list while a foreach runs over it
        // would break the enumeration.
        if(directories
             .NotEqual(directory)
             .Any(x => IsSubPathOf(directory, x)))
          removeList.Add(directory);
      }
      removeList.ForEach(x => directories.Remove(x));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsSubPathOf(string path, string baseDirPath)
    {
      // Both paths are made absolute and given a trailing backslash, so "C:\foo" is not counted as
      // under "C:\fo". A path equal to the base counts as under it.
      string normalizedPath = WithEnding(Path.GetFullPath(path.Replace('/', '\\')), "\\");
      string normalizedBaseDirPath = WithEnding(Path.GetFullPath(baseDirPath.Replace('/', '\\')), "\\");

      return normalizedPath.StartsWith(normalizedBaseDirPath, StringComparison.OrdinalIgnoreCase);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string WithEnding(string str, string ending)
    {
      if (str == null)
        return ending;

      string result = str;

      // The loop tries appending 0, 1, … characters from the end of ending and stops at the first
      // result that ends with ending, so any overlap is reused. For example, with str "xa" and
      // ending "ab", i=0 gives "xa", which fails, and i=1 gives "xab", which is returned.
      for (int i = 0; i <= ending.Length; i++)
      {
        string tmp = result + Right(ending, i);
        if (tmp.EndsWith(ending))
          return tmp;
      }

      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string Right(string value, int length)
    {
      if (value == null)
        throw new ArgumentNullException("value");
      if (length < 0)
        throw new ArgumentOutOfRangeException("length", length, "Length is less than zero");

      // A length at or above value's length returns the whole string, so Right("ab", 5) gives
      // "ab".
      return (length < value.Length) ? value.Substring(value.Length - length) : value;
    }
  }

}
