/*
 * Static helpers for file paths and files on disk: splitting and rebuilding paths, moving, copying
 * and creating files, hashing, and reading lines while another process holds the file.
 * GetDirFromPath, GetJustFileName and GetFilePathInAnotherDir split only on backslash, so a
 * forward slash stays part of the name. SafeWrite and SafeLoad work as a pair around a sibling
 * ".tmp" file. SafeWrite writes the temporary file and renames it over the target. SafeLoad falls
 * back to the temporary file when the main one cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Gurock.SmartInspect;

namespace Common
{
    public static class FileHelper
    {
        /// <summary>
        /// Static, so all SafeWrite calls in the process share it and run one at a time; SafeLoad
        /// does not take it.
        /// </summary>
        private static object _writeLoadMutex = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDirFromPath(string path)
        {
            // With no backslash, indexOf is -1 and Substring throws. For "C:\data\a.txt" the
            // result is "C:\data", with no trailing separator.
            var indexOf = path.LastIndexOf("\\");
            return path.Substring(0, indexOf);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInXmlFormat(string filePath)
        {
            // The extension check is case-sensitive, so "a.XML" falls through to content sniffing.
            // There the first non-blank line is read, and the file counts as XML when that line
            // starts with "<". An empty or all-blank file returns false.
            if (!filePath.EndsWith(".xml"))
            {
                var first = LinqExtensions.ToIEnumerable(new LinesFromFileEnumerator(filePath)).FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
                if (first == null)
                    return false;
                return first.StartsWith("<");
            }
            return true;
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindFileName(string str1, string fileextension, string dir)
        {                
            if (Directory.Exists(dir))
            {
                var strfiles = Directory.GetFiles(dir);

                for (int i = 0; i < strfiles.Length; i++)
                {
                    var str2 = strfiles[i];
                    // Contains is tested against the full path from GetFiles, so if str1 matches
                    // part of dir, every file with the extension matches. The first hit in
                    // enumeration order wins, and null means either no match or no directory.
                    if (str2.Contains(str1) && str2.EndsWith(fileextension))
                        return str2;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFileToAnotherDir(string oldPath, string newDir)
        {
            if (!Directory.Exists(newDir))
            {
                Directory.CreateDirectory(newDir);
            }
            // The target directory is created first because File.Move does not create it; a file
            // of the same name already there is replaced.
            MoveFileOrOverwrite(oldPath, GetFilePathInAnotherDir(oldPath, newDir));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFileOrOverwrite(string pathfrom, string pathto)
        {
            // File.Move fails when the destination exists, so that file is deleted first; the
            // delete and the move are two separate steps, not one atomic replace.
            if (File.Exists(pathto))
            {
                File.Delete(pathto);
            }
            File.Move(pathfrom, pathto);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveIfExists(string file)
        {
            if (File.Exists(file))
                File.Delete(file);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePathInAnotherDir(string oldPath, string newDir)
        {
            // Keeps everything after the last backslash, so "C:\in\a.txt" with "D:\out" gives
            // "D:\out\a.txt". With no backslash, LastIndexOf gives -1, plus one is 0, and the
            // whole name is kept.
            return newDir + "\\" + oldPath.Remove(0, oldPath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetJustFileName(string filePath)
        {
            return filePath.Remove(0, filePath.LastIndexOf("\\", StringComparison.Ordinal) + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string 
            ReplaceRestrictedCharsInFileName(this string filename)
        {
            // Null, empty and whitespace-only names come back unchanged. Otherwise each listed
            // character becomes an underscore: "a:b?.txt" gives "a_b_.txt".
            if(string.IsNullOrWhiteSpace(filename)) return filename;
            return filename.Replace('*', '_')
                .Replace('|', '_')
                .Replace('\\', '_')
                .Replace(':', '_')
                .Replace('"', '_')
                .Replace('<', '_')
                .Replace('>', '_')
                .Replace('?', '_')
                .Replace('/', '_');
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFilesFromDir(string dir)
        {
            return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFiles(string dir, string dirDest, string pattern)
        {
            // Only the top level of dir is searched, unlike GetFilesFromDir, which recurses; each
            // match is moved with overwrite.
            var files = Directory.GetFiles(dir, pattern);
            for (int i = 0; i < files.Length; i++)
            {
                var file = files[i];
                MoveFileToAnotherDir(file, dirDest);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateIfNotExists(string file)
        {

            // Returns false without touching an existing file, and true after creating an empty
            // one. A bare file name has no directory part, so no directory is created for it.
            if (File.Exists(file))
                return false;
            var directoryName = Path.GetDirectoryName(file);
            if (!string.IsNullOrWhiteSpace(directoryName))
            {
                DirectoryHelper.CreateIfNotExists(directoryName);
            }
            File.Create(file).Close();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeWrite(string path, Action<string> writeAction)
        {                                
            lock (_writeLoadMutex)
            {
                try
                {
                    // The write goes to path + ".tmp", so the old file stays intact until
                    // writeAction succeeds. If the rename then fails after the delete, the .tmp
                    // remains for SafeLoad to read. Any exception is logged and swallowed, so the
                    // caller gets no sign of failure.
                    writeAction(path + ".tmp");
                    RemoveIfExists(path);
                    File.Move(path + ".tmp", path);
                }
                catch (Exception e)
                {                                    
                    SiAuto.Main.LogException("Safe write : " + path, e);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeLoad(string path, Func<string, bool> loadAction)
        {
            try
            {
                // loadAction signals that the main file could not be used by returning false or by
                // throwing. Either way the .tmp left by SafeWrite is tried next, and a failure of
                // that fallback is dropped.
                if (!loadAction(path))
                {                   
                    loadAction(path + ".tmp");
                }
            }
            catch (Exception)
            {
                try
                {                   
                    loadAction(path + ".tmp");
                }
                catch (Exception)
                {
                    //ignored
                }                               
            }            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LinesFromFileEnumerator GetLinesEnumeratorShared(string filename)
        {
            return new LinesFromFileEnumerator(filename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllLinesShared(string filename)
        {
            // FileShare.ReadWrite lets the file be read while another process has it open for
            // writing.
            using (var fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fs))
            {
                var res = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    res.Add(line.RemoveStrokeEndings());
                }
                return res;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetFileHash(string filePath)
        {
            HashAlgorithm algorithm;
            while (true)
            {                
                // The parameterless Create takes the framework's default algorithm rather than a
                // named one, so two hashes compare only when both come from this method.
                algorithm = HashAlgorithm.Create();
                break;
            }
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                return algorithm.ComputeHash(fs);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyFile(string file, string directoryOut)
        {
            if (file == null)
                throw new ArgumentNullException("file");
            if (directoryOut == null)
                throw new ArgumentNullException("directoryOut");
            DirectoryHelper.CreateIfNotExists(directoryOut);
            // Overwrite is true, so an existing file of the same name in directoryOut is replaced;
            // the source file name is kept.
            File.Copy(file, Path.Combine(directoryOut, Path.GetFileName(file)), true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BlockFileWrite(string filePath)
        {
            // SetAttributes replaces the whole attribute set, so flags such as Hidden are cleared
            // and only ReadOnly remains.
            File.SetAttributes(filePath, FileAttributes.ReadOnly);
        }
    
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateDirectory(string file)
        {
            var fileInfo = new FileInfo(file);
            // Creates the file's parent directory, and any above it, then returns the same path
            // for inline use; Directory is null for a root path, which the null-conditional skips.
            fileInfo.Directory?.Create();
            return file;
        }
    }
}
