/*
 * Extracts every entry of a zip archive into a directory using DotNetZip, creating the directory
 * when needed and overwriting existing files without prompting.
 */
using System.Runtime.CompilerServices;
using Ionic.Zip;

namespace Common
{
    public class ZipHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Extract(string file, string destinationDirectory)
        {
            using (var z = ZipFile.Read(file))
            {
                // The archive is opened before the directory is created, so an unreadable archive
                // leaves no new directory behind.
                DirectoryHelper.CreateIfNotExists(destinationDirectory);

                z.ExtractAll(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
