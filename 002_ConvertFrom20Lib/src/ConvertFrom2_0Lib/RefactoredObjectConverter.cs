using System;
using System.IO;
using Common;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Runs a conversion over every stored object of one old file type.
    /// </summary>
    public static class RefactoredObjectConverter
    {
        /// <summary>
        /// Loads each file with the given extension in directory (and its subfolders when
        /// includeSubDirectories) through loadService, hands the object to convert and deletes the
        /// old file once convert returned. A file that fails to load or convert is logged and left
        /// in place, and the remaining files are still converted. A missing directory converts
        /// nothing.
        /// </summary>
        public static void ConvertAll<T>(string directory, string extension, Action<T> convert, bool includeSubDirectories, ISaveLoadObjectService loadService)
        {
            if (!Directory.Exists(directory))
                return;

            var files = Directory.GetFiles(directory, "*" + extension,
                includeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                try
                {
                    convert(loadService.LoadObject<T>(file));
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Logger.Main.LogException($"Error when convert {typeof(T)} from \n{file}", ex);
                }
            }
        }
    }
}
