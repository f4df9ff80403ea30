using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenreVex.Import
{
    public static class HandHistoryFilesHelper
    {
        /// <summary>
        /// Hand histories and tournament summaries come as .txt files, iPoker ones as .xml.
        /// </summary>
        private static readonly string[] Extensions = { ".txt", ".xml" };

        public static bool HasHandHistoryFileExtension(string filePath)
        {
            string extension = Path.GetExtension(filePath);
            return extension != null && Extensions.Any(x => string.Equals(x, extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The files with a hand history extension; null stays null.
        /// </summary>
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files)
        {
            return files?.Where(HasHandHistoryFileExtension).ToList();
        }
    }
}
